/*
 * Defines an Orchestrator activity that deletes a work log from a Jira issue and handles the
 * issue's estimate. The form starts with an adjust-estimate browser. Redesign adds a value input
 * only for the "Set to" or "Increase by" choice. Execute combines the bound issue and work log ids
 * with the estimate values read by name and runs a DeleteWorkLogCommand.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Delete Work Log", ShowFilters = false)]
    public class DeleteWorkLogActivity : JiraActivityBase
    {
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        [ActivityInput("Work Log Id")]
        [ActivityOutput("Work Log Id", "Unique Id of work log")]
        public string WorkLogId { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddAdjustEstimateBrowser();
        }

        protected override void Redesign(DesignContext context)
        {
            context.AddAdjustEstimateBrowser();
            // With no option chosen no value input is added, and options other than these two add
            // none either.
            if (context.HasInputValue("Adjust Estimate"))
            {
                if (context.GetStringValue("Adjust Estimate") == "Set to")
                {
                    context.AddInput("Set to Value");
                }

                if (context.GetStringValue("Adjust Estimate") == "Increase by")
                {
                    // The input is named "Increase By Value" with a capital B, and Execute reads
                    // that exact name, so the two must change together.
                    context.AddInput("Increase By Value");
                }
            }
        }

        protected override void Execute(ExecuteContext context)
        {
            // Both value inputs are read, although at most one of them is on the form.
            DeleteWorkLogCommand command = new DeleteWorkLogCommand
            {
                IssueId = IssueId,
                WorkLogId = WorkLogId,
                AdjustEstimate = context.GetStringValue("Adjust Estimate"),
                SetToValue = context.GetStringValue("Set to Value"),
                IncreaseByValue = context.GetStringValue("Increase By Value")
            };

            context.Execute(command);
        }
    }
}
