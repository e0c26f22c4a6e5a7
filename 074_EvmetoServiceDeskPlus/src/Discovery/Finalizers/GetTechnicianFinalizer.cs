/*
 * Finalizes the get-technician activity either as a lookup by technician id or as a filtered,
 * paged search, depending on the "Search By" discovery value.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class GetTechnicianFinalizer : CommandFinalizerBase
    {
        public GetTechnicianFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            var searchBy = GetDiscoveryValueOrDefault("Search By");

            // Only the exact, case-sensitive text "Technician ID" selects the TechnicianId set
            // with just Connection and TechnicianId. Any other value, including whatever
            // GetDiscoveryValueOrDefault returns by default, takes the Default set with filters
            // and paging.
            if (searchBy == "Technician ID")
            {
                UseParameterSet("TechnicianId");
                PassThruParameter("Connection");
                PassThruParameter("TechnicianId");
            }
            else
            {
                UseParameterSet("Default");
                PassThruParameter("Connection");
                SetFiltersParameter("Filters");
                PassThruParameter("Connection");
                PassThruParameter("Ascending");
                PassThruParameter("Limit");
                PassThruParameter("Offset");
                PassThruParameter("OrderBy");
            }
        }
    }
}
