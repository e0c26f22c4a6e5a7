/*
 * Finalizes the get-request activity in one of two shapes, chosen by the "Search By" discovery
 * value.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class GetRequestFinalizer : CommandFinalizerBase
    {
        public GetRequestFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            var searchBy = GetDiscoveryValueOrDefault("Search By");
            // This is an exact, case-sensitive match on "Request ID", which gives a lookup by id
            // with only Connection and RequestId. Every other value, including whatever
            // GetDiscoveryValueOrDefault returns when nothing was chosen, takes the Default set
            // with filters and paging.
            if (searchBy == "Request ID")
            {
                UseParameterSet("RequestId");
                PassThruParameter("Connection");
                PassThruParameter("RequestId");
            }
            else
            {
                UseParameterSet("Default");
                PassThruParameter("Connection");
                SetFiltersParameter("Filters");
                PassThruParameter("Ascending");
                PassThruParameter("Limit");
                PassThruParameter("Offset");
                PassThruParameter("OrderBy");
            }
        }
    }
}
