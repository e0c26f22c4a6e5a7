/*
 * Carries what IAttachmentService.UploadAttachment takes: target table and record sys id, file
 * name, raw bytes, content type and an encryption context.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Data
{
    public class AttachmentUploadInfo
    {
        public string TableName { get; set; }
        public string TableSysId { get; set; }
        public string AttachmentFileName { get; set; }
        public byte[] Attachment { get; set; }
        public string ContentType { get; set; }
        public string EncryptionContext { get; set; }
    }
}
