/*
 * Uploads one named file to each given request number and writes the returned document ids to the
 * pipeline, with one upload call per request.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

namespace Evmeto.DalnoVik.Commands
{
    [Cmdlet(VerbsCommon.Add, "DalnoVikAttachment")]
    [OutputType(typeof(string))]
    public class AddAttachmentContentCommand : DalnoVikCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [Alias("Request Number")]
        public string[] RequestNumber { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string FileName { get; set; }
        
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public byte[] Content { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();
            
            var service = new DalnoVikService(ServiceConfig);
            // A single document object is built once and reused for every request number, so all
            // requests get the same file name and bytes.
            var document = new DalnoVikDocument { FileName = FileName, Bytes = Content };
            foreach (var reqNo in RequestNumber)
            {
                var docIds = service.UploadDocuments(reqNo, new List<DalnoVikDocument> { document });
                // Enumeration is on, so each returned id is written as its own pipeline object.
                WriteObject(docIds, true);
            }
        }
    }
}
