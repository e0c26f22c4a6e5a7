/*
 * Uploads, lists and downloads ServiceNow attachments through the injected IRestClient, turning
 * each returned record dictionary into an Attachment via DataTransferObject. Upload sends the
 * metadata as query parameters and the file bytes as the body. List filters by owning table and
 * record sys_id, and download returns the raw bytes for one attachment sys_id.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public class AttachmentService : IAttachmentService
    {
        private readonly IRestClient _restClient;

        public AttachmentService(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public Attachment UploadAttachment(AttachmentUploadInfo info)
        {
            var queryParameters = new Dictionary<string, object>
            {
                {"file_name", info.AttachmentFileName},
                {"table_name", info.TableName},
                {"table_sys_id", info.TableSysId}
            };

            // encryption_context is sent only when one is set, so uploads without it carry just
            // the three keys above.
            if (!info.EncryptionContext.IsNullOrEmpty())
            {
               queryParameters.Add("encryption_context", info.EncryptionContext);
            }

            var response = _restClient.UploadBytes("attachment/file", queryParameters, info.ContentType, info.Attachment);

            // An empty result yields null rather than an exception; when several records come
            // back, only the first is used.
            if (!response.Result.Any())
            {
                return null;
            }

            return ToAttachment(response.Result.First());
        }

        public IEnumerable<Attachment> ListAttachments(string tableName, string sysId)
        {
            if (tableName.IsNullOrEmpty())
            {
                throw new System.ArgumentNullException(nameof(tableName));
            }
            if (sysId.IsNullOrEmpty())
            {
                throw new System.ArgumentNullException(nameof(sysId));
            }

            // ServiceNow encoded query where ^ joins conditions with AND, e.g.
            // table_name=incident^table_sys_id=abc.
            var query = $"table_name={tableName}^table_sys_id={sysId}";
            var resourceParams = new Dictionary<string, object> {{"sysparm_query", query}};

            // Select is lazy, so ToAttachment runs only as the caller enumerates the result.
            return _restClient.Get("attachment", resourceParams).Result.Select(ToAttachment);
        }

        public byte[] DownloadAttachment(string sysId)
        {
            if (sysId.IsNullOrEmpty())
            {
                throw new System.ArgumentNullException(nameof(sysId));
            }

            return _restClient.DownloadBytes($"attachment/{sysId}/file", null);
        }

        private Attachment ToAttachment(IDictionary<string, string> record)
        {
            return Data.Attachment.FromDataTransferObject(new DataTransferObject(record));
        }
    }
}
