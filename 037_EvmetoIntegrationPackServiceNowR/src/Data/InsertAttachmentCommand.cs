/*
 * Groups the values needed to insert one attachment: the target, the target table, the local file
 * path and the content type.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    public class InsertAttachmentCommand
    {
        public string Target { get; set; }
        public string TargetTable { get; set; }
        public string FilePath { get; set; }
        public string ContentType { get; set; }
    }
}
