using Evmeto.BMC.Helix.Itsm.Core;
using System.Management.Automation;

namespace Evmeto.BMC.Helix.Itsm.Commands
{
    /// <summary>
    /// Sets the value of a file attachment field in a BMC Helix form entry
    /// </summary>
    [CmdletAttribute(VerbsCommon.Set, "HelixItsmEntryAttachment", DefaultParameterSetName = "InputObject")]
    [OutputTypeAttribute(typeof(string))]
    public sealed class SetEntryAttachmentCommand : BaseHelixCommand
    {
        /// <summary>
        /// The Id of the entry containing the attachment.
        /// </summary>
        [ValidateNotNullOrEmpty()]
        [Parameter(ParameterSetName = "EntryId", Mandatory = true)]
        public string EntryId { get; set; }

        /// <summary>
        /// The entry containing the attachment.
        /// </summary>       
        [ValidateNotNull()]
        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        public PSObject InputObject { get; set; }

        /// <summary>
        /// The field which contains the attachment. This value is case-sensitive.
        /// </summary>
        [ValidateNotNullOrEmpty()]
        [Parameter(ParameterSetName = "InputObject", Mandatory = true)]
        [Parameter(ParameterSetName = "EntryId", Mandatory = true)]
        public string Field { get; set; }

        /// <summary>
        /// Sets the content type of the attachment. Defaults to "text/plain".
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "EntryId", Mandatory = false)]
        public string ContentType { get; set; } = "text/plain";

        /// <summary>
        /// Sets the file attachment file name to a value other than that of the source file. This value is case-insensitive.
        /// </summary>
        [ValidateNotNullOrEmpty()]
        [Parameter(ParameterSetName = "InputObject", Mandatory = true)]
        [Parameter(ParameterSetName = "EntryId", Mandatory = true)]
        public string FileName { get; set; }

        /// <summary>
        /// The content of the attachment.
        /// </summary>
        [ValidateNotNullOrEmpty()]
        [Parameter(ParameterSetName = "InputObject", Mandatory = true)]
        [Parameter(ParameterSetName = "EntryId", Mandatory = true)]
        public byte[] Content { get; set; }

        protected override void DoProcessRecord()
        {
            // The attachment is built once before branching, so both parameter sets upload the
            // same name, type and bytes.
            var attachmentContent = new AttachmentContent(FileName, ContentType, Content);

            switch (ParameterSetName)
            {
                // In this set the caller's EntryId is written back as given, without using any
                // return value from the upload.
                case "EntryId":
                    EntryMapper.UploadAttachment(EntryId, Field, attachmentContent);
                    WriteObject(EntryId);
                    break;

                case "InputObject":
                    // In this set the entry ID comes from the upload call, because the caller
                    // supplied only an object, not an ID.
                    var entryId = EntryMapper.UploadAttachment(InputObject, Field, attachmentContent);
                    WriteObject(entryId);
                    break;
            }
        }
    }
}
