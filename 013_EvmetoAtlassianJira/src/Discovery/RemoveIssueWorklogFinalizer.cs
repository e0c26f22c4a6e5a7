/*
 * Finalizes the worklog removal activity with the parameter set chosen under "Adjust Estimate".
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public sealed class RemoveIssueWorklogFinalizer : ActivityFinalizerBase
    {
        public RemoveIssueWorklogFinalizer(IFinalizeContext context) :
            base(context)
        { }

        public override void FinalizeActivity()
        {
            // Falls back to "Default" when the lookup yields null, which matches the default the
            // designer shows and designs with.
            var searchType = Properties.GetValueOrDefault("Adjust Estimate") ?? "Default";

            FinalizeUsingParameterSet(searchType);
        }
    }
}
