/*
 * Wraps an IActivityOutput and sets its published type through fluent calls that each return this,
 * so a caller can chain type settings straight after DesignOutput.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public class OutputDesigner : IOutputDesigner
    {
        /// <summary>
        /// Each call forwards once to this output; no other state is kept.
        /// </summary>
        private readonly IActivityOutput _output;

        public OutputDesigner(IActivityOutput output)
        {
            _output = output;
        }

        public IOutputDesigner AsNumber()
        {
            _output.AsNumber();
            return this;
        }

        public IOutputDesigner AsString()
        {
            _output.AsString();
            return this;
        }

        public IOutputDesigner AsDateTime()
        {
            _output.AsDateTime();
            return this;
        }

        public IOutputDesigner AsBool()
        {
            _output.AsString();
            return this;
        }
    }
}
