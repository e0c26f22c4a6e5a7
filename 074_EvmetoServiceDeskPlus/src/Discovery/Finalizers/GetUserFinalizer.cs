/*
 * Finalizes the get-user activity either as a lookup by user id or as a filtered, paged search,
 * depending on the "Search By" discovery value.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class GetUserFinalizer : CommandFinalizerBase
    {
        public GetUserFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            var searchBy = GetDiscoveryValueOrDefault("Search By");

            // An exact, case-sensitive match on "User ID" gives the UserId set with only
            // Connection and UserId. Every other value, including the default one, takes the
            // Default set with filters and paging.
            if (searchBy == "User ID")
            {
                UseParameterSet("UserId");
                PassThruParameter("Connection");
                PassThruParameter("UserId");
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
