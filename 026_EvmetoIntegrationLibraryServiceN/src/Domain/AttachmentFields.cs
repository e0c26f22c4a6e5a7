/*
 * Column-name constants for attachment records: compression flag, content type, file name, the two
 * sizes, and the table name and table sys id.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public static class AttachmentFields
    {
        public const string Compressed = "compressed";
        public const string ContentType = "content_type";
        public const string FileName = "file_name";
        public const string SizeBytes = "size_bytes";
        public const string SizeCompressed = "size_compressed";
        public const string TableName = "table_name";
        public const string TableSysId = "table_sys_id";
    }
}
