/*
 * An empty redesign request: its inputs are the empty NullInputCollection and ChangedPropertyName
 * is an empty string, so no property reads as changed.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class NullRedesignRequest : IRedesignRequest
    {
        public static readonly NullRedesignRequest Instance = new NullRedesignRequest();

        public IInputCollection RedesignInputs
        {
            get { return NullInputCollection.Instance; }
        }

        public string ChangedPropertyName
        {
            get { return string.Empty; }
        }
    }
}
