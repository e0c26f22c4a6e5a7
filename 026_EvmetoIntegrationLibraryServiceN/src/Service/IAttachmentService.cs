/*
 * Uploads an attachment described by AttachmentUploadInfo, lists a record's attachments by table
 * and sys id, and downloads an attachment's bytes by sys id.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public interface IAttachmentService
    {
        Attachment UploadAttachment(AttachmentUploadInfo info);

        IEnumerable<Attachment> ListAttachments(string tableName, string sysId);

        byte[] DownloadAttachment(string sysId);
    }
}
