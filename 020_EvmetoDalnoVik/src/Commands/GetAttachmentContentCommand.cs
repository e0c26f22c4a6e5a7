/*
 * Downloads one attachment's bytes for a given request and attachment id. The attachment id can
 * come from the pipeline, but the request number must be passed as a parameter on each call.
 */
using System.Management.Automation;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

namespace Evmeto.DalnoVik.Commands
{
    [Cmdlet(VerbsCommon.Get, "DalnoVikAttachmentContent")]
    [OutputType(typeof(byte[]))]
    public class GetAttachmentContentCommand : DalnoVikCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        [Alias("Attachment ID")]
        public string AttachmentId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        [Alias("Request Number")]
        public string RequestNumber { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = new DalnoVikService(ServiceConfig);
            var bytes = service.DownloadDocument(RequestNumber, AttachmentId);
            // Enumeration is off, so the whole byte array goes out as one object instead of one
            // byte per pipeline item.
            WriteObject(bytes, false);
        }
    }
}
