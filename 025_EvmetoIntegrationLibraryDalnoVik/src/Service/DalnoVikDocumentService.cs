/*
 * Lists, downloads and uploads the files attached to a request record. Listing wraps each raw
 * document entry in a DalnoVikDocumentInfo. Downloading returns the raw bytes fetched from the
 * document's path. Uploading Base64-encodes every file into one POST body and reads an id back
 * from the response HREF.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using RestSharp;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// This service is used to communicate with DalnoVik's REST API to move documents in and out of DalnoVik.
    /// </summary>
    public class DalnoVikDocumentService : DalnoVikServiceBase, IDalnoVikDocumentService
    {
        /// <inheritdoc />
        public DalnoVikDocumentService(DalnoVikServiceConfig config)
            : this(config, NullLogger.Instance)
        {
        }

        /// <inheritdoc />
        public DalnoVikDocumentService(DalnoVikServiceConfig config, ILogger logger)
            : base(config, logger)
        {
        }

        /// <inheritdoc />
        public IList<DalnoVikDocumentInfo> GetRequestDocuments(string requestNumber)
        {
            var request = new RestRequest($"requests/{requestNumber}/documents")
            {
                Method = Method.GET,
                RequestFormat = DataFormat.Json
            };

            var documentsResponseData = ExecuteRequestDocumentsResponse(request, "GetRecords");
            // Null-conditional access lets a missing response, data or document list fall through
            // to an empty list, so this method never returns null.
            var documents = documentsResponseData?.Data?.Documents;
            if (documents != null)
            {
                return documents.Select(doc => new DalnoVikDocumentInfo(doc)).ToList();
            }

            return new List<DalnoVikDocumentInfo>();
        }

        /// <inheritdoc />
        public byte[] DownloadDocument(string requestNumber, string documentId)
        {
            // Only the relative path string is built here; DownloadData receives that path, not a
            // RestRequest.
            var request = $"requests/{requestNumber}/documents/{documentId}";

            return DownloadData(request);
        }

        /// <inheritdoc />
        public IList<string> UploadDocuments(string requestNumber, IEnumerable<DalnoVikDocument> documents)
        {
            var request = new RestRequest($"requests/{requestNumber}/documents")
            {
                Method = Method.POST,
                RequestFormat = DataFormat.Json
            };

            var data = new List<IDictionary<string, object>>();
            // Each file becomes a filename and filedata pair. A null sequence makes foreach throw,
            // and null Bytes make Convert.ToBase64String throw ArgumentNullException.
            foreach (var document in documents)
            {
                data.Add(new Dictionary<string, object>
                {
                    {"filename", document.FileName},
                    {"filedata", System.Convert.ToBase64String(document.Bytes)}
                });
            }

            var body = new AddEvRequestDocumentsBody(data);

            request.AddJsonBody(body);

            var response = ExecuteRequestHrefResponse(request, nameof(UploadDocuments));

            // All files travel in one request, so the returned list holds only the single id taken
            // from the response HREF, however many files were sent.
            var id = ExtractId(response.Data.HREF);

            return new List<string> { id};
        }
    }
}
