/*
 * Holds the metadata of one ServiceNow attachment record: sizes, content type, file name, the
 * owning table and record, and who created and last updated it and when. It carries no file
 * content. FromDataTransferObject builds it from a generic data transfer object by reading fixed
 * field names.
 */
using System;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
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
        public string RecordSysId { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }

        /// <summary>
        /// Reads each property through dto.GetValue using its ServiceNow column name. Some names
        /// differ from the property names: table_sys_id fills RecordSysId and size_compressed fills
        /// CompressedSize. size_bytes is read as int and then widened to the long Size. A null dto
        /// throws on the first read.
        /// </summary>
        public static Attachment FromDataTransferObject(IDataTransferObject dto)
        {
            return new Attachment
            {
                Compressed = dto.GetValue<bool>("compressed"),
                CompressedSize = dto.GetValue<long>("size_compressed"),
                ContentType = dto.GetValue<string>("content_type"),
                CreatedBy = dto.GetValue<string>("sys_created_by"),
                CreatedOn = dto.GetValue<DateTime>("sys_created_on"),
                FileName = dto.GetValue<string>("file_name"),
                RecordSysId = dto.GetValue<string>("table_sys_id"),
                Size = dto.GetValue<int>("size_bytes"),
                SysId = dto.GetValue<string>("sys_id"),
                TableName = dto.GetValue<string>("table_name"),
                UpdatedBy = dto.GetValue<string>("sys_updated_by"),
                UpdatedOn = dto.GetValue<DateTime>("sys_updated_on"),
            };
        }
    }
}
