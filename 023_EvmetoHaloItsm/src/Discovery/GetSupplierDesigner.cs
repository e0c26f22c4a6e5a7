/*
 * Designs the supplier lookup activity. "Search By" selects the ID or Default parameter set of
 * GetSupplierCommand, the chosen set is designed, and any OrderBy parameter it has receives sort
 * options.
 */
using Evmeto.HaloItsm.Commands;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.IntegrationModule.Discovery;


namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetSupplierDesigner : ActivityDesignerBase<GetSupplierCommand>
    {
        public GetSupplierDesigner(IDesignContext context, Core.IHaloConnection connection) : base(context, connection)
        {
        }

        public override void DesignActivity()
        {
            // A missing "Search By" value means the form opens in Default (filters) mode.
            if (!TryGetDiscoveryParameter("Search By", out string parameterSetName))
            {
                parameterSetName = "Default";
            }

            AddDiscovery("Search By")
                .WithValue(parameterSetName)
                .WithOption("ID")
                    .WithDisplayName("Suppliers ID")
                .WithOption("Default")
                    .WithDisplayName("Filters");

            DesignUsingParameterSet(parameterSetName);

            // When the designed set has no OrderBy, no sort options are added.
            if (TryGetParameter(nameof(GetSupplierCommand.OrderBy), out var builder))
            {
                builder.WithSortOptions<Supplier>();
            }
        }
    }
}
