/*
 * Defines an Orchestrator activity that uploads files to a Jira issue. Design adds a file browser
 * for Attachments and the attachment outputs, choosing an author id output by deployment type.
 * Execute passes the issue id and the Attachments string to an UploadAttachmentCommand and runs
 * it.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Upload Attachment", ShowFilters = false)]
    public class UploadAttachmentActivity : JiraActivityBase
    {
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        [ActivityInput("Attachments")]
        public string Attachments { get; set; }

        protected override void Design(DesignContext context)
        {
            var jiraDeploymentType = context.GetJiraDeploymentType();

            // The file browser only helps pick a path; the value reaches the command as one
            // string.
            context.AddInput("Attachments").WithFileBrowser();
            context.AddOutput("Attachment Id");
            context.AddOutput("Filename");
            context.AddOutput("File Size");
            context.AddOutput("Mime Type");

            // Cloud gets an account id output and Onpremise a user name output; a type that is
            // neither adds no author id output.
            if (Data.JiraDeploymentType.Cloud == jiraDeploymentType)
            {
                context.AddOutput("Author Account Id");
            }
            else if (Data.JiraDeploymentType.Onpremise == jiraDeploymentType)
            {
                context.AddOutput("Author Name");
            }

            // These outputs are added for every deployment type, after the type-specific one.
            context.AddOutput("Author Display Name");
            context.AddOutput("Author Email Address");
            context.AddOutput("Created Date");
            // Count is the only output marked as a number; all the others stay text.
            context.AddOutput("Count").AsNumber();
        }

        protected override void Redesign(DesignContext context)
        {
        }

        protected override void Execute(ExecuteContext context)
        {
            UploadAttachmentCommand command = new UploadAttachmentCommand
            {
                IssueId = IssueId,
                Attachments = Attachments
            };
            context.Execute(command);
        }
    }
}
