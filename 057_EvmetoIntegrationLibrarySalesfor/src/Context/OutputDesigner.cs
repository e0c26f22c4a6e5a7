/*
 * Sets the value type of one platform activity output and returns itself, so FieldDesigner can
 * chain AsNumber, AsDateTime or AsString onto DesignOutput.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    using Microsoft.SystemCenter.Orchestrator.Integration;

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
