/*
 * Defines an Orchestrator activity that deletes one Jira attachment. Execute copies the bound
 * attachment id into a DeleteAttachmentCommand and runs it through the execute context.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Delete Attachment", ShowFilters = false)]
    public class DeleteAttachmentActivity : JiraActivityBase
    {
        [ActivityInput("Attachment Id")]
        [ActivityOutput("Attachment Id", "Unique Id of attachment")]
        public string AttachmentId { get; set; }

        /// <summary>
        /// Adds no inputs or outputs of its own; the Attachment Id input comes from the attribute
        /// on the property.
        /// </summary>
        protected override void Design(DesignContext context)
        {
        }

        protected override void Redesign(DesignContext context)
        {
        }

        protected override void Execute(ExecuteContext context)
        {
            DeleteAttachmentCommand command = new DeleteAttachmentCommand
            {
                AttachmentId = AttachmentId
            };

            context.Execute(command);
        }
    }
}
