using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public sealed class RemoveIssueWorklogDesigner : ActivityDesignerBase
    {
        public RemoveIssueWorklogDesigner(IDesignContext designContext) :
            base(designContext)
        { }

        public override void DesignActivity()
        {
            // Without a stored choice, Default is both the shown value and the parameter
            // set used for design; the finalizer applies the same default.
            var searchBy = Properties.GetValueOrDefault("Adjust Estimate") ?? "Default";
            AddDiscovery("Adjust Estimate").WithValue(searchBy)
                .WithOption("Default").WithDisplayName("Update estimate")
                .WithOption("NewEstimate").WithDisplayName("Set new estimate")
                .WithOption("IncreaseEstimate").WithDisplayName("Increase estimate");

            DesignUsingParameterSet(searchBy);
        }
    }
}
