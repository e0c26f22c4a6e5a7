using Evmeto.BMC.Helix.Itsm.Core;
using System;
using System.Management.Automation;

namespace Evmeto.BMC.Helix.Itsm.Commands
{
    /// <summary>
    /// Gets the value of a file attachment field in a BMC Helix form entry
    /// </summary>
    [CmdletAttribute(VerbsCommon.Get, "HelixItsmEntryAttachment", DefaultParameterSetName = "InputObject")]
    [OutputTypeAttribute(typeof(byte[]))]
    [OutputTypeAttribute(typeof(byte[]))]
    public sealed class GetEntryAttachmentCommand : BaseHelixCommand
    {
        /// <summary>
        /// The Id of the entry containing the attachment.
        /// </summary>
        [Parameter(ParameterSetName = "EntryId", Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public string EntryId { get; set; }

        /// <summary>
        /// The entry containing the attachment.
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull()]
        public PSObject InputObject { get; set; }

        /// <summary>
        /// The field which contains the attachment. This value is case-sensitive.
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = true)]
        [Parameter(ParameterSetName = "EntryId", Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public string Field { get; set; }

        /// <summary>
        /// The byte array is written as one object, not enumerated, so the pipeline receives the
        /// whole file instead of single bytes.
        /// </summary>
        protected override void DoProcessRecord()
        {
            var content = GetAttachment();
            WriteObject(content, false);
        }

        private byte[] GetAttachment()
        {
            switch (ParameterSetName)
            {
                case "EntryId":
                    {
                        return EntryMapper.GetAttachment(EntryId, Field);
                    }

                case "InputObject":
                    {
                        return EntryMapper.GetAttachment(InputObject, Field);
                    }

                // Only reached for an unknown parameter set; it yields an empty array rather than
                // throwing.
                default:
                    return Array.Empty<byte>();
            }
        }
    }
}
