/*
 * Deletes one Automation Portal attachment by ID. The ID is read from the input, stored in the
 * AttachmentId output property and passed to the attachment client.
 */
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity("Delete Attachment", ShowFilters = false)]
    public sealed class DeleteAttachmentActivity : ActivityBase
    {
        [ActivityOutput("Attachment ID", "The ID of the Automation Portal attachment that was deleted.")]
        public int AttachmentId { get; private set; }

        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Attachment ID");
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            // The ID is set before the delete call, so it is the activity's only output and
            // reflects the attempted deletion.
            AttachmentId = context.GetValueOrThrow<int>("Attachment ID");
            LogInfo($"Deleting attachment {AttachmentId} ...");

            context.Attachments.Delete(AttachmentId);

            LogInfo($"Deleted attachment {AttachmentId}");
        }
    }
}
