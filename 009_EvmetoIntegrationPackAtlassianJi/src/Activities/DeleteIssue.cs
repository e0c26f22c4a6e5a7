/*
 * Defines an Orchestrator activity that deletes a Jira issue by id. It passes the bound Issue Id
 * and Delete Subtasks values to a DeleteIssueCommand that the execute context runs.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Delete Issue", ShowFilters = false)]
    public class DeleteIssue : JiraActivityBase
    {
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        /// <summary>
        /// Defaults to true, so the command receives true unless the user clears the option.
        /// </summary>
        [ActivityInput("Delete Subtasks", Default = true)]
        public bool DeleteSubTasks { get; set; }

        protected override void Execute(ExecuteContext context)
        {
            DeleteIssueCommand command = new DeleteIssueCommand
            {
                IssueId = IssueId,
                DeleteSubTasks = DeleteSubTasks
            };

            context.Execute(command);
        }
    }
}
