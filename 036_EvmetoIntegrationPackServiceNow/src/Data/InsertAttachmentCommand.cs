/*
 * Parameters for attaching a file to a target record: the record, its table, the attachment and
 * its content type.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class InsertAttachmentCommand
    {
        public string Target { get; set; }

        public string TargetTable { get; set; }

        public string Attachment { get; set; }

        public string ContentType { get; set; }
    }
}
