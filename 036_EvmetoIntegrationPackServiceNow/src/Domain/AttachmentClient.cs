/*
 * Lists the attachment records linked to one record of a given table. It sends an encoded query to
 * the direct web service client and maps each returned record into an Attachment.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Attachment = Evmeto.IntegrationPack.ServiceNow.Data.Attachment;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
   public class AttachmentClient : IAttachmentClient
   {
      private readonly IDirectWebServiceClient _service;

      public AttachmentClient(IDirectWebServiceClient service)
      {
         _service = service;
      }

      public IEnumerable<Attachment> GetAttachments(string tableName, string sysId)
      {
         // The conditions are joined by ^, which means AND in a ServiceNow encoded query. Table
         // "incident" with id "abc" becomes table_name=incident^table_sys_id=abc; the values go in
         // as they are.
         var query = "table_name={0}^table_sys_id={1}".FormatWith(tableName, sysId);
         // The service is queried at once, but each record is mapped only when the result is
         // enumerated, so a bad field value throws at that point. Timestamps go through
         // ParseServiceNowDateTime, which reads them as UTC and converts them to local time.
         return _service.GetRecords(query).Select(x => new Attachment
         {
            Compressed = x.GetValue<bool>("compressed"),
            CompressedSize = x.GetValue<int>("size_compressed"),
            CreatedBy = x.GetValue<string>("sys_created_by"),
            CreatedOn = x.GetValue<string>("sys_created_on").ParseServiceNowDateTime(),
            ContentType = x.GetValue<string>("content_type"),
            FileName = x.GetValue<string>("file_name"),
            Size = x.GetValue<int>("size_bytes"),
            SysId = x.GetValue<string>("sys_id"),
            TableName = x.GetValue<string>("table_name"),
            TableSysId = x.GetValue<string>("table_sys_id"),
            UpdatedBy = x.GetValue<string>("sys_updated_by"),
            UpdatedOn = x.GetValue<string>("sys_updated_on").ParseServiceNowDateTime()
         });
      }
   }
}
