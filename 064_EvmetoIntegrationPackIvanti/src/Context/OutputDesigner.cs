/*
 * Sets the published type of one activity output through a chainable wrapper that returns itself
 * after each call.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public class OutputDesigner : IOutputDesigner
    {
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

        /// <summary>
        /// Booleans are published as strings, since this calls AsString on the output.
        /// </summary>
        public IOutputDesigner AsBool()
        {
            _output.AsString();
            return this;
        }
    }
}
