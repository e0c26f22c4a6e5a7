/*
 * Fetches the content chunks stored for one attachment. It queries the direct web service by
 * attachment id and maps each record to an AttachmentDoc with its position, length and data.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Data;
using AttachmentDoc = Evmeto.IntegrationPack.ServiceNow.Data.AttachmentDoc;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
   public class AttachmentDocClient
   {
      private readonly IDirectWebServiceClient _service;

      public AttachmentDocClient(IDirectWebServiceClient service)
      {
         _service = service;
      }

      public IEnumerable<AttachmentDoc> GetAttachmentDocs(string sysAttachment)
      {
         var query = "sys_attachment={0}".FormatWith(sysAttachment);
         // Length and position arrive as text and are parsed with int.Parse during enumeration, so
         // a missing or non-numeric value throws there. Chunks come back in the order the service
         // gives; nothing here sorts them by position.
         return _service.GetRecords(query).Select(x => new AttachmentDoc
         {
            SysId = x.GetValue<string>("sys_id"),
            SysAttachment = x.GetValue<string>("sys_attachment"),
            Length = int.Parse(x.GetValue<string>("length")),
            Position = int.Parse(x.GetValue<string>("position")),
            Data = x.GetValue<string>("data")
         });
      }
   }
}
