using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Finalizer for Add- and Set-JiraIssueWorklog: both finalize the set "Adjust Estimate" names
    /// </summary>
    public sealed class AddIssueWorklogFinalizer : ActivityFinalizerBase
    {
        /// <inheritdoc/>
        public AddIssueWorklogFinalizer(IFinalizeContext context)
            : base(context)
        {
        }

        /// <inheritdoc />
        public override void FinalizeActivity()
        {
            // When no Adjust Estimate property is set, the Default set is used, as in the designer.
            var estimateHandling = Properties.GetValueOrDefault("Adjust Estimate") ?? "Default";

            FinalizeUsingParameterSet(estimateHandling);
        }
    }
}
