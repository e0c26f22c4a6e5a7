/*
 * Designs the client lookup activity with a "Search By" discovery offering client ID or filters,
 * defaulting to "Default". After laying out the chosen set, it adds sort options from Client to
 * OrderBy whenever that set has such a parameter.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetClientDesigner : ActivityDesignerBase<GetClientCommand>
    {
        public GetClientDesigner(IDesignContext context, IHaloConnection connection) : base(context, connection)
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
                .WithOption("ID").WithDisplayName("Client ID")
                .WithOption("Default").WithDisplayName("Filters");

            DesignUsingParameterSet(parameterSetName);

            // Checks for the parameter itself instead of comparing set names, so any set defining
            // OrderBy gets sort options.
            if (TryGetParameter("OrderBy", out var orderByParam))
                orderByParam.WithSortOptions<Client>();
        }
    }

}
