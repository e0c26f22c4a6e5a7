/*
 * Property bag for an attachment's metadata, used as the output type of attachment listings. It
 * holds sizes and compression, content type, file name, creator and updater with timestamps, and
 * the owning table and record sys ID.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using System;

namespace Evmeto.ServiceNow.Data
{
    public class ServiceNowAttachment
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
        public string RecordSysId { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }

    }
}
