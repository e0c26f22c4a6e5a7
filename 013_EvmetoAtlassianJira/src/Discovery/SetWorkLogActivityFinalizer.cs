/*
 * Maps the set-worklog 'Adjust Estimate' choice onto the New, Leave or Auto parameter set. All
 * three bind the same issue key, worklog ID, time spent, start time, description, visibility and
 * connection inputs. New adds the new estimate, Leave adds a constant true for LeaveEstimate, and
 * Auto adds nothing.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class SetWorkLogActivityFinalizer : JiraFinalizerBase
    {
        /// <inheritdoc />
        public SetWorkLogActivityFinalizer(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // An unset property defaults to 'Automatic', as in the designer. It falls to the Auto
            // set, along with any value not matched below, including 'Manual'.
            var estimated = context.Properties.GetValueOrDefault("Adjust Estimate") ?? "Automatic";
            switch (estimated)
            {
                case "New":
                    // NewEstimate reads 'New Estimate', which the designer declares only when New
                    // is chosen.
                    context.UseParameterSet("New")
                        .SetParameter("IssueKey").ToParameter("Issue Key")
                        .SetParameter("WorkLogId").ToParameter("Work Log ID")
                        .SetParameter("TimeSpent").ToParameter("Time Spent")
                        .SetParameter("Started").ToParameter("Started")
                        .SetParameter("Comment").ToParameter("Work Description")
                        .SetParameter("Visibility").ToParameter("Visibility")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("NewEstimate").ToParameter("New Estimate");
                    break;

                case "Leave":
                    // LeaveEstimate is a constant rather than a designer input, because choosing
                    // Leave supplies the value.
                    context.UseParameterSet("Leave")
                        .SetParameter("IssueKey").ToParameter("Issue Key")
                        .SetParameter("WorkLogId").ToParameter("Work Log ID")
                        .SetParameter("TimeSpent").ToParameter("Time Spent")
                        .SetParameter("Started").ToParameter("Started")
                        .SetParameter("Comment").ToParameter("Work Description")
                        .SetParameter("Visibility").ToParameter("Visibility")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("LeaveEstimate").ToConstantValue(true);
                    break;

                default:
                    // The shared bindings are repeated in each branch, so a new common input must
                    // be added to all three sets.
                    context.UseParameterSet("Auto")
                        .SetParameter("IssueKey").ToParameter("Issue Key")
                        .SetParameter("WorkLogId").ToParameter("Work Log ID")
                        .SetParameter("TimeSpent").ToParameter("Time Spent")
                        .SetParameter("Started").ToParameter("Started")
                        .SetParameter("Comment").ToParameter("Work Description")
                        .SetParameter("Visibility").ToParameter("Visibility")
                        .SetParameter("Connection").ToParameter("Connection");
                    break;
            }
            
        }
    }
}
