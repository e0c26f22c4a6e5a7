/*
 * Deletes attachments named by id or by piped attachment objects, making one RemoveAttachment call
 * per id, and writes nothing to the pipeline.
 */
using System;
using System.Management.Automation;
using System.Linq;
using Evmeto.AutomationPortal.Core.Data;
using SM = System.Management.Automation;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Remove, "AutomationAttachment", DefaultParameterSetName = "Default")]
    public sealed class RemoveAttachmentCommand : AutomationPortalCommandBase
    {
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int[] AttachmentId { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationAttachment[] InputObject { get; set; } = Array.Empty<AutomationAttachment>();

        protected override void ProcessRecordCore(Internal.DomainMapper mapper)
        {
            // Ids come from AttachmentId in the default set, otherwise from the Id of each
            // attachment object, and they are removed in that order.
            var attachmentIds = IsDefaultParameterSet ? AttachmentId : InputObject.Select(x => x.Id);
            // If RemoveAttachment throws, the loop stops and later ids in the same array are not
            // reached.
            foreach (var attachmentId in attachmentIds)
            {
                mapper.RemoveAttachment(attachmentId);
            }
        }
    }
}
