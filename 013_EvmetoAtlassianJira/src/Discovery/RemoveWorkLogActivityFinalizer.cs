/*
 * Maps the remove-worklog 'Adjust Estimate' choice onto one of four parameter sets: New, Leave,
 * Manual or Auto. Each set binds the issue key, the worklog ID and the connection. New and Manual
 * also bind the estimate input the designer added for that choice, Leave passes a constant true,
 * and Auto adds nothing.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class RemoveWorkLogActivityFinalizer : JiraFinalizerBase
    {
        /// <inheritdoc />
        public RemoveWorkLogActivityFinalizer(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // This default matches the designer's. An unset property, an explicit 'Automatic' and
            // any other unmatched value all reach the Auto set.
            var estimated = context.Properties.GetValueOrDefault("Adjust Estimate") ?? "Automatic";
            switch (estimated)
            {
                case "New":
                    context.UseParameterSet("New")
                        .SetParameter("IssueKey").ToParameter("Issue Key")
                        .SetParameter("WorkLogId").ToParameter("Work Log ID")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("NewEstimate").ToParameter("New Estimate");
                    break;

                case "Leave":
                    // LeaveEstimate is fixed to true because the designer offers no input for it;
                    // choosing Leave supplies the value.
                    context.UseParameterSet("Leave")
                        .SetParameter("IssueKey")        .ToParameter("Issue Key")
                        .SetParameter("WorkLogId")       .ToParameter("Work Log ID")
                        .SetParameter("Connection")      .ToParameter("Connection")
                        .SetParameter("LeaveEstimate")   .ToConstantValue(true);
                    break;

                case "Manual":
                    // IncreaseEstimate reads 'Increase Estimate By', which the designer adds only
                    // for Manual.
                    context.UseParameterSet("Manual")
                        .SetParameter("IssueKey").ToParameter("Issue Key")
                        .SetParameter("WorkLogId").ToParameter("Work Log ID")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("IncreaseEstimate").ToParameter("Increase Estimate By");
                    break;

                default:
                    context.UseParameterSet("Auto")
                        .SetParameter("IssueKey")        .ToParameter("Issue Key")
                        .SetParameter("WorkLogId")       .ToParameter("Work Log ID")
                        .SetParameter("Connection").ToParameter("Connection");
                    break;
            }
        }
    }
}
