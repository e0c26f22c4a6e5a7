/*
 * Designs the user lookup activity with a "Search By" discovery offering user ID or filters,
 * defaulting to "Default". For the filter set it adds five string-typed filters (name, email,
 * client and site). It also restricts SiteId to the site list and adds sort options from User to
 * OrderBy.
 */
using Evmeto.HaloItsm.Commands;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetUserDesigner : ActivityDesignerBase<GetUserCommand>
    {
        public GetUserDesigner(IDesignContext context, IHaloConnection connection) : base(context, connection)
        {
        }

        public override void DesignActivity()
        {
            if (!TryGetDiscoveryParameter("Search By", out var parameterSetName))
            {
                parameterSetName = "Default";
            }

            AddDiscovery("Search By")
                .WithValue(parameterSetName)
                .WithOption("ID").WithDisplayName("User ID")
                .WithOption("Default").WithDisplayName("Filters");

            DesignUsingParameterSet(parameterSetName);

            if (parameterSetName == "Default")
            {
                // Each filter is registered with string as its value type.
                this.AddFilter<string>("FirstName");
                this.AddFilter<string>("LastName");
                this.AddFilter<string>("Email");
                this.AddFilter<string>("ClientName");
                this.AddFilter<string>("SiteName");

                AddAllowedValues("SiteId", Sites);
                Parameters["OrderBy"].WithSortOptions<User>();
            }

        }
    }
}
