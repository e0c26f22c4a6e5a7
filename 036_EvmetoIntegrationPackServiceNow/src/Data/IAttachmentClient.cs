/*
 * Client contract that lists the attachments of one record, given its table name and sys ID.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public interface IAttachmentClient
    {
        IEnumerable<Attachment> GetAttachments(string tableName, string sysId);
    }
}
