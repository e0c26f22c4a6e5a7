/*
 * Fetches the raw content of one attachment, named by id or taken from a piped attachment object,
 * and writes it to the pipeline as a single byte array.
 */
using System.Management.Automation;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Get, "AutomationAttachmentContent", DefaultParameterSetName = "Default")]
    [OutputType(typeof(byte[]))]
    public sealed class GetAttachmentContentCommand : AutomationPortalCommandBase
    {
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int AttachmentId { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationAttachment InputObject { get; set; }

        protected override void ProcessRecordCore(DomainMapper mapper)
        {
            var attachmentId = IsDefaultParameterSet ? AttachmentId : InputObject.Id;
            var result = mapper.GetAttachmentContent(attachmentId);
            // False keeps the byte array whole; with true each byte would go down the pipeline as
            // a separate object.
            WriteObject(result, false);
        }
    }
}
