/*
 * Uploads a byte array as an attachment on a ServiceNow record and writes the new attachment's
 * sys_id to the pipeline. It first checks the license. It then resolves the content type, taking
 * either the explicit value or one inferred from the file extension, and normalises the table
 * name. Finally it hands an AttachmentUploadInfo to the attachment service that the base class
 * builds over the lazily created REST client.
 */
using System;
using System.IO;
using System.Management.Automation;
using Evmeto.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.ServiceNow.Commands
{
    [Cmdlet(VerbsCommon.Add, "ServiceNowAttachmentContent")]
    [OutputType(typeof(string))]
    public class AddAttachmentContentCommand : ServiceNowCommandBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public byte[] Content { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string FileName { get; set; }

        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        /// <summary>
        /// Binds from a piped string or from a piped object's property, and the "Sys ID" alias lets
        /// objects whose property uses that label bind too.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        [Alias(Names.SysId)]
        public string SysId { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string ContentType { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string EncryptionContext { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // The MIME type can only be inferred from an extension, so with no -ContentType a name
            // like "report" is rejected here while "report.pdf" passes.
            if (string.IsNullOrEmpty(ContentType) && !Path.HasExtension(FileName))
            {
                throw new Exception(
                    "Unable to determine file type. FileName does not have a file extension. Specify a file extension in the FileName or specify a -ContentType.");
            }

            var tableName = ServiceNowUtils.ParseTableName(TableName);

            var service = GetAttachmentService();
            // ContentType falls back to the media type that MimeType.SelectMimeType derives from
            // FileName; an explicit -ContentType always wins.
            var info = new AttachmentUploadInfo
            {
                Attachment = Content,
                AttachmentFileName = FileName,
                TableName = tableName,
                TableSysId = SysId,
                ContentType = string.IsNullOrEmpty(ContentType) ? MimeType.SelectMimeType(FileName).MediaType : ContentType,
                EncryptionContext = EncryptionContext
            };

            var attachment = service.UploadAttachment(info);

            // Only the sys_id is written, not the full attachment object.
            WriteObject(attachment.SysId);
        }
    }
}
