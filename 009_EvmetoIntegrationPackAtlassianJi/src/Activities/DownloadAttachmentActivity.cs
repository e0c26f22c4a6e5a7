/*
 * Defines an Orchestrator activity that downloads a Jira attachment into a folder. Design adds a
 * folder browser for the destination input. Execute copies the bound attachment id and folder into
 * a DownloadAttachmentCommand and runs it.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Download Attachment", ShowFilters = false)]
    public class DownloadAttachmentActivity : JiraActivityBase
    {
        [ActivityInput("Attachment Id")]
        [ActivityOutput("Attachment Id", "Unique Id of attachment")]
        public string AttachmentId { get; set; }

        [ActivityInput("Destination Folder")]
        public string DestinationFolder { get; set; }

        protected override void Design(DesignContext context)
        {
            // The folder browser only helps pick a path; the value still reaches DestinationFolder
            // as a plain string.
            context.AddInput("Destination Folder").WithFolderBrowser();
        }

        protected override void Redesign(DesignContext context)
        {
        }

        protected override void Execute(ExecuteContext context)
        {
            DownloadAttachmentCommand command = new DownloadAttachmentCommand
            {
                AttachmentId = AttachmentId,
                DestinationFolder = DestinationFolder
            };

            context.Execute(command);
        }
    }
}
