/*
 * Designs the asset lookup activity around a "Search By" discovery that chooses lookup by asset ID
 * or by filters. The set falls back to "Default" when no choice exists yet. The chosen name is the
 * parameter set laid out. Only the filter set also gets the site list for SiteId and sort options
 * taken from Asset.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetAssetDesigner : ActivityDesignerBase<GetAssetCommand>
    {
        public GetAssetDesigner(IDesignContext context, IHaloConnection connection) : base(context, connection)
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
                .WithOption("ID").WithDisplayName("Asset ID")
                .WithOption("Default").WithDisplayName("Filters");

            // Laid out after the selection is read, because the visible parameters depend on which
            // set was chosen.
            DesignUsingParameterSet(parameterSetName);

            if (parameterSetName == "Default")
            {
                AddAllowedValues("SiteId", Sites);
                AddSortOptions("OrderBy", typeof(Asset));
            }
        }
    }

}
