/*
 * Wraps an activity output so its type can be set in a chained call: each method forwards one type
 * setting to the wrapped output and returns the same designer, which holds no state beyond that
 * output.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    public class OutputDesigner
    {
        private readonly IActivityOutput _output;

        public OutputDesigner(IActivityOutput output)
        {
            _output = output;
        }

        public OutputDesigner AsNumber()
        {
            _output.AsNumber();
            return this;
        }

        public OutputDesigner AsString()
        {
            _output.AsString();
            return this;
        }

        public OutputDesigner AsDateTime()
        {
            _output.AsDateTime();
            return this;
        }
    }
}
