/*
 * Designs the discovery form for the agent lookup activity. The user picks a "Search By" mode, the
 * matching GetAgentCommand parameter set is designed, and the Default set gets team and department
 * pick lists.
 */
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;


namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetAgentDesigner : ActivityDesignerBase<GetAgentCommand>
    {
        public GetAgentDesigner(IDesignContext context, Core.IHaloConnection connection) : base(context, connection)
        {
        }

        public override void DesignActivity()
        {
            // IfNullOrEmpty makes both a missing and an empty choice fall back to Default.
            var parameterSetName = GetDiscoveryParameter("Search By").IfNullOrEmpty("Default");

            AddDiscovery("Search By")
                .WithValue(parameterSetName)
                .WithOption("ID")
                    .WithDisplayName("Agent ID")
                .WithOption("Default")
                    .WithDisplayName("Filters");

            DesignUsingParameterSet(parameterSetName);

            if (parameterSetName == "Default")
            {
                AddAllowedValues(nameof(GetAgentCommand.TeamId), Teams);
                AddAllowedValues(nameof(GetAgentCommand.DepartmentId), Departments);
            }
        }
    }
}
