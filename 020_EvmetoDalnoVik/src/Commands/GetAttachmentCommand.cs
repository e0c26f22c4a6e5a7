/*
 * Lists the documents attached to a request and writes one PSObject per document with its id and
 * file name.
 */
using System.Management.Automation;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

namespace Evmeto.DalnoVik.Commands
{
    [Cmdlet(VerbsCommon.Get, "DalnoVikAttachment")]
    [OutputType(typeof(PSObject))]
    public class GetAttachmentCommand : DalnoVikCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        [Alias("Request Number")]
        public string RequestNumber { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = new DalnoVikService(ServiceConfig);
            // One service call fetches all documents for the request; an empty list writes
            // nothing.
            var documents = service.GetRequestDocuments(RequestNumber);
            foreach (var docInfo in documents)
            {
                var psObject = ToPsObject(docInfo);
                WriteObject(psObject);
            }
        }

        /// <summary>
        /// Builds a new object with exactly two note properties, using the space-separated names
        /// below rather than the document info's property names.
        /// </summary>
        static PSObject ToPsObject(DalnoVikDocumentInfo docInfo)
        {
            var psObject = new PSObject();
            // These property names match the aliases of Get-DalnoVikAttachmentContent, so its
            // output pipes straight into that cmdlet.
            psObject.Properties.Add(new PSNoteProperty("Attachment ID", docInfo.DocumentId));
            psObject.Properties.Add(new PSNoteProperty("File Name", docInfo.FileName));
            return psObject;
        }
    }
}
