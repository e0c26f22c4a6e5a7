/*
 * Plain data holders with settable properties and no logic. Attachment carries sizes, a
 * compression flag, content type, file name, who created and updated it and when, and the owning
 * table name and id. AttachmentDoc carries an id, a length, a position, a reference string and a
 * text Data.
 */
using System;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class Attachment
    {
        public bool Compressed { get; set; }
        public long CompressedSize { get; set; }
        public string ContentType { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string FileName { get; set; }
        public long Size { get; set; }
        public string SysId { get; set; }
        public string TableName { get; set; }
        public string TableSysId { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
    }

    public class AttachmentDoc
    {
        public string SysId { get; set; }
        public int Length { get; set; }
        public int Position { get; set; }
        public string SysAttachment { get; set; }
        public string Data { get; set; }
    }
}
