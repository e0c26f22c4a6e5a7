/*
 * Declares the type of one activity output through chained calls. Each call sets the type on the
 * platform output and returns the same designer.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Context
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

        public OutputDesigner AsBool()
        {
            // Boolean outputs are declared with the string type.
            _output.AsString();
            return this;
        }
    }

}
