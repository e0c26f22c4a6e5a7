/*
 * Chooses the runtime parameter set for the work-log activity from the Adjust Estimate property
 * and wires the designer's labelled parameters into it. Every set carries the same six mappings
 * for issue key, time spent, start, comment, visibility and connection. The sets differ only in
 * how the remaining estimate is handled. The string cases must match the designer's option list,
 * because an unmatched value falls quietly into the automatic set.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class AddWorkLogActivityFinalizer : JiraFinalizerBase
    {
        public AddWorkLogActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // Defaults to "Automatic" when unset, so a fresh design ends in the "Auto" set below.
            var adjustEstimate = context.Properties.GetValueOrDefault("Adjust Estimate") ?? "Automatic";

            switch (adjustEstimate)
            {
                // Passes the designer's mandatory New Estimate value through as NewEstimate.
                case "New":
                    context
                        .UseParameterSet("New")
                        .SetParameter("IssueKey").ToParameter("Issue Key")
                        .SetParameter("TimeSpent").ToParameter("Time Spent")
                        .SetParameter("Started").ToParameter("Started")
                        .SetParameter("Comment").ToParameter("Work Description")
                        .SetParameter("Visibility").ToParameter("Visibility")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("NewEstimate").ToParameter("New Estimate");
                    break;
                // "Leave" has no extra designer parameter, so LeaveEstimate is fixed to the
                // constant true instead.
                case "Leave":
                    context
                        .UseParameterSet("Leave")
                        .SetParameter("IssueKey").ToParameter("Issue Key")
                        .SetParameter("TimeSpent").ToParameter("Time Spent")
                        .SetParameter("Started").ToParameter("Started")
                        .SetParameter("Comment").ToParameter("Work Description")
                        .SetParameter("Visibility").ToParameter("Visibility")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("LeaveEstimate").ToConstantValue(true);
                    break;
                // Maps Reduce Estimate By, which the designer declares only in this mode, onto
                // ReduceEstimate.
                case "Manual":
                    context
                        .UseParameterSet("Manual")
                        .SetParameter("IssueKey").ToParameter("Issue Key")
                        .SetParameter("TimeSpent").ToParameter("Time Spent")
                        .SetParameter("Started").ToParameter("Started")
                        .SetParameter("Comment").ToParameter("Work Description")
                        .SetParameter("Visibility").ToParameter("Visibility")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("ReduceEstimate").ToParameter("Reduce Estimate By");
                    break;
                // Catches "Automatic" and any other value, including differently cased ones,
                // because the string switch matches exactly.
                default:
                    context
                        .UseParameterSet("Auto")
                        .SetParameter("IssueKey").ToParameter("Issue Key")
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
