/*
 * Cmdlet that downloads one attachment by its sys ID and writes the returned content to the
 * pipeline. It runs once per piped ID and checks the license before each download.
 */
using Evmeto.ServiceNow.Data;
using Evmeto.ServiceNow.Domain;
using System.Management.Automation;

namespace Evmeto.ServiceNow.Commands
{
    [Cmdlet(VerbsCommon.Get, "ServiceNowAttachmentContent")]
    [OutputType(typeof(byte[]))]
    public class GetAttachmentContentCommand : ServiceNowCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        [Alias("Sys ID")]
        public string SysId { get; set; }


        /// <inheritdoc />
        protected override void ProcessRecord()
        {
            ValidateLicense();
            var attachment = GetAttachmentService().DownloadAttachment(SysId);
            // Passing false writes the content as one object, so a byte array is not enumerated
            // into separate bytes.
            WriteObject(attachment, false);
        }
    }
}
