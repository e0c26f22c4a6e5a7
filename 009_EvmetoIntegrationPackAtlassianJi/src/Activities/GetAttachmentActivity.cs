/*
 * Defines an Orchestrator activity that reads the attachments of a Jira issue. Design fetches the
 * deployment type once and passes it to both the filter and output helpers, so the filters and
 * outputs match that type. Execute passes only the issue id to a GetAttachmentCommand.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    /// <summary>
    /// ShowFilters is true so the filters added in Design appear on the form.
    /// </summary>
    [Activity("Get Attachment", ShowFilters = true)]
    public class GetAttachmentActivity : JiraActivityBase
    {
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        protected override void Design(DesignContext context)
        {
            var jiraDeploymentType = context.GetJiraDeploymentType();

            context.AddGetAttachmentFilters(jiraDeploymentType);
            context.AddOutputForGetAttachment(jiraDeploymentType);
        }

        protected override void Redesign(DesignContext context)
        {
        }

        protected override void Execute(ExecuteContext context)
        {
            GetAttachmentCommand command = new GetAttachmentCommand
            {
                IssueId = IssueId
            };

            context.Execute(command);
        }
    }
}
