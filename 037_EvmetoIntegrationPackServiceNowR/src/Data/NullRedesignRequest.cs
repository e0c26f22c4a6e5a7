/*
 * A redesign request that reports no change. Its inputs are the empty NullInputCollection, and the
 * changed property name is an empty string rather than null, so callers can read both without null
 * checks.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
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
