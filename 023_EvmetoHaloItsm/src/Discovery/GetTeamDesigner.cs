/*
 * Designs the team lookup activity with a "Search By" discovery offering team ID or filters,
 * defaulting to "Default". After the chosen set is laid out, the filter set restricts DepartmentId
 * to the Departments list.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetTeamDesigner : ActivityDesignerBase<GetTeamCommand>
    {
        public GetTeamDesigner(IDesignContext context, IHaloConnection connection) : base(context, connection)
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
                .WithOption("ID").WithDisplayName("Team ID")
                .WithOption("Default").WithDisplayName("Filters");
            
            DesignUsingParameterSet(parameterSetName);

            if (parameterSetName == "Default")
            {
                AddAllowedValues("DepartmentId", Departments);
            }
        }
    }

}
