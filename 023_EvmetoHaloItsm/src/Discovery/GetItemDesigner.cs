/*
 * Designs the item lookup activity. Its "Search By" discovery lists only an "ID" option. A null or
 * empty discovery value selects "Default". When "Default" is in use, OrderBy gets sort options
 * taken from Item.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetItemDesigner : ActivityDesignerBase<GetItemCommand>
    {
        public GetItemDesigner(IDesignContext context, IHaloConnection connection) : base(context, connection)
        {
        }

        public override void DesignActivity()
        {
            var parameterSetName = GetDiscoveryParameter("Search By").IfNullOrEmpty("Default");

            AddDiscovery("Search By")
                .WithValue(parameterSetName)
                .WithOption("ID").WithDisplayName("Item ID");

            DesignUsingParameterSet(parameterSetName);

            if (parameterSetName == "Default")
            {
                // Reads OrderBy through the indexer instead of TryGetParameter, so the Default set
                // is expected to define it.
                Parameters["OrderBy"].WithSortOptions<Item>();
            }
        }
    }

}
