/*
 * Wraps the server's REST and OData endpoints with synchronous RestSharp calls. These create,
 * read, update, delete and link business-object records and upload and download attachments. Each
 * public method builds a request through CreateRequest, which adds the API-key header, then
 * executes it on one shared RestClient that uses Newtonsoft JSON. CheckForError then turns
 * transport failures and non-success statuses into IvantiServiceException. GetObjects pages
 * through results with $top and $skip until the server returns no data or the limit is met, while
 * GetObjectsRaw fetches a single page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;

namespace Evmeto.IntegrationLibrary.Ivanti.Service
{
    public class IvantiService : IIvantiService
    {
        private readonly IvantiServiceConfiguration _config;
        /// <summary>
        /// Shared by all calls; request resources are relative to the configured base URL.
        /// </summary>
        private readonly RestClient _restClient;
        private readonly ILogger _logger;

        public IvantiService(IvantiServiceConfiguration config)
            : this(config, NullLogger.Instance)
        {

        }


        public IvantiService(IvantiServiceConfiguration config, ILogger logger)
        {
            // Runs before the client is created, so TLS 1.2 is added to the static, process-wide
            // protocol setting before any connection is made.
            ConfigureServicePointManager(config);
            _config = config;
            _logger = logger;

            _restClient = new RestClient(_config.ServerUrl);

            // DefaultContractResolver keeps property names unchanged.
            // DateParseHandling.DateTimeOffset makes date strings in response bodies arrive as
            // DateTimeOffset values inside the record dictionaries, keeping their offsets.
            var serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver(),
                DateParseHandling = DateParseHandling.DateTimeOffset
            };

            _restClient.UseNewtonsoftJson(serializerSettings);
        }

        private static void ConfigureServicePointManager(IvantiServiceConfiguration config)
        {
            // A plain http URL leaves the global protocol setting unchanged; the scheme check
            // ignores case.
            if (!config.ServerUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // Enable TLS 1.2 as the default for SSL connections if using an HTTPS service URL.
            // This is required when working with a cloud-hosted server.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// POSTs the field dictionary as the JSON body and returns the record from the response,
        /// with its keys sorted.
        /// </summary>
        public IDictionary<string, object> CreateObject(string objectType, IDictionary<string, object> values)
        {
            var request = CreateRequest($"api/odata/businessObject/{objectType}", Method.POST);
            request.AddJsonBody(values);

            var response = _restClient.Execute<SortedDictionary<string, object>>(request);
            CheckForError(response);

            return response.Data;
        }

        public void CreateRelation(string objectType, string relationName, string recId, string relatedRecId)
        {
            // Links two records by PATCHing the OData $Ref of the relation path, with both ids
            // placed in quotes inside the path.
            var request = CreateRequest($"api/odata/businessObject/{objectType}('{recId}')/{relationName}('{relatedRecId}')/$Ref", Method.PATCH);
            var response = _restClient.Execute(request);
            CheckForError(response);
        }

        public IDictionary<string, object> UpdateObject(string objectType, string recId, Dictionary<string, object> values)
        {
            // Sends the values with PUT to the record's OData path and returns the record from the
            // response.
            var request = CreateRequest($"api/odata/businessObject/{objectType}('{recId}')", Method.PUT);
            request.AddJsonBody(values);

            var response = _restClient.Execute<SortedDictionary<string, object>>(request);
            CheckForError(response);

            return response.Data;
        }

        /// <summary>
        /// A limit of 0 means no limit, so every page is fetched.
        /// </summary>
        public IEnumerable<IDictionary<string, object>> GetObjects(string objectType, int limit = 0)
        {
            return GetObjects(new GetInfo(objectType)
            {
                Limit = limit
            });
        }

        public IDictionary<string, object> GetObject(string objectType, string recId)
        {
            var request = CreateRequest($"api/odata/businessObject/{objectType}('{recId}')", Method.GET);
            var response = _restClient.Execute<SortedDictionary<string, object>>(request);
            CheckForError(response);

            return response.Data;
        }

        public IEnumerable<IDictionary<string, object>> GetRelations(string objectType, string relationName, string recId)
        {
            var request = CreateRequest($"api/odata/businessObject/{objectType}('{recId}')/{relationName}", Method.GET);
            // Read as a list response; the records come from its value array.
            var response = _restClient.Execute<GetObjectsResponse>(request);

            try
            {
                CheckForError(response);
            }
            catch (IvantiServiceException ex)
            {
                // i.e. the relationship doesn't exist
                if (ex.Message.Contains("Linked Resource Not Found", StringComparison.Ordinal))
                {
                    return new List<IDictionary<string, object>>();
                }

                // no relationships of that type
                if (ex.Message.Contains("No instances found", StringComparison.Ordinal))
                {
                    return new List<IDictionary<string, object>>();
                }

                // Any other error is rethrown with its original stack trace.
                throw;
            }

            return response.Data.Records;
        }

        public IEnumerable<IDictionary<string, object>> GetIncidentAttachments(string recId)
        {
            // Uses the fixed incidents object type and its attachment relation.
            return GetRelations("incidents", "IncidentContainsAttachment", recId);
        }

        public byte[] DownloadAttachment(string recId)
        {
            // Uses the REST attachment endpoint rather than OData and returns the body bytes as
            // received.
            var request = CreateRequest($"api/rest/Attachment?ID={recId}", Method.GET);
            var response = _restClient.Execute(request);
            CheckForError(response);

            return response.RawBytes;
        }

        public string UploadAttachment(string recId, string objectType, string fileName, byte[] bytes)
        {
            var request = CreateRequest($"api/rest/Attachment", Method.POST);
            // The target record is named by the ObjectID and ObjectType headers.
            request.AddHeader("ObjectID", recId);
            request.AddHeader("ObjectType", objectType);
            // Sent as a multipart file part named after the file and labelled application/x-gzip,
            // whatever its content.
            request.AddFileBytes(fileName, bytes, fileName, "application/x-gzip");

            var response = _restClient.Execute<UploadAttachmentResponse>(request);
            CheckForError(response);

            // Returns the Message entry of the first element in the response array, as text.
            return response.Data.FirstOrDefault()["Message"].ToString();
        }

        public void LinkIncidentAttachment(string incidentId, string attachmentId)
        {
            // Links an existing attachment record to an incident through CreateRelation.
            CreateRelation("incidents", "IncidentContainsAttachment", incidentId, attachmentId);
        }

        public void DeleteIncident(string recId)
        {
            DeleteObject("incidents", recId);
        }

        public void DeleteObject(string objectType, string recId)
        {
            var request = CreateRequest($"api/odata/businessObject/{objectType}('{recId}')", Method.DELETE);
            // The response is read as a record but not returned; only errors reach the caller.
            var response = _restClient.Execute<SortedDictionary<string, object>>(request);

            CheckForError(response);
        }

        public void DeleteRelation(string objectType, string relationName, string recId, string relatedRecId)
        {
            // A DELETE on the OData $Ref path removes only the link, not the two records.
            var request = CreateRequest($"api/odata/businessObject/{objectType}('{recId}')/{relationName}('{relatedRecId}')/$Ref", Method.DELETE);
            var response = _restClient.Execute(request);
            CheckForError(response);
        }

        private RestRequest CreateRequest(string resource, Method method)
        {
            // Every request carries the key in the Authorization header, prefixed with
            // rest_api_key=.
            var restRequest = new RestRequest(resource, method);
            restRequest.AddHeader("Authorization", "rest_api_key=" + _config.RestApiKey);
            return restRequest;
        }

        public IEnumerable<IDictionary<string, object>> GetObjects(GetInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            var records = new List<IDictionary<string, object>>();

            string resource = $"api/odata/businessObject/{info.ObjectType}";

            var request = CreateRequest(resource, Method.GET);

            // The filter and ordering parameters are added once; only $top and $skip change from
            // page to page.
            if (info.Filter.IsNotNullOrEmpty())
            {
                request.AddParameter("$filter", info.Filter, ParameterType.QueryString);
            }

            if (info.OrderBy.IsNotNullOrEmpty())
            {
                request.AddParameter("$orderBy", FormatOrderBy(info), ParameterType.QueryString);
            }

            // With Limit 250 and BatchSize 100, the pages request top 100 at skip 0, top 100 at
            // skip 100, and top 50 at skip 200. Remaining then reaches 0 and the loop ends. With
            // Limit 30, one page of 30 is fetched.
            int limit = info.Limit;

            int batchSize = info.BatchSize;
            // Takes the smaller of Limit and BatchSize; without a Limit every page is a full batch.
            int top = limit > 0 && limit < batchSize ? limit : batchSize;

            var skip = 0;
            IRestResponse<GetObjectsResponse> response;

            do
            {
                // AddOrUpdate replaces the previous page's values, so the same request object is
                // reused without duplicate parameters.
                request.AddOrUpdateParameter("$top", top, ParameterType.QueryString);
                request.AddOrUpdateParameter("$skip", skip, ParameterType.QueryString);

                response = _restClient.Execute<GetObjectsResponse>(request);
                CheckForError(response);

                if (response.Data != null)
                {
                    records.AddRange(response.Data.Records);

                    // A limit smaller than one batch was already requested in full through $top,
                    // so one page is enough.
                    if (limit > 0 && limit < batchSize)
                    {
                        break;
                    }

                    if (limit > 0)
                    {
                        // If a page returns fewer records than asked, the remaining count stays
                        // above zero and paging continues until a page comes back without data.
                        var recordsRemaining = limit - records.Count;

                        if (recordsRemaining == 0)
                        {
                            break;
                        }

                        top = recordsRemaining < batchSize ? recordsRemaining : batchSize;
                    }

                    // Skip advances by the full batch size, which equals the number of records
                    // read so far only while every earlier page was full.
                    skip += batchSize;
                }
            }
            // GetObjectsResponse will be null when we have hit the end of the result set
            while (response.Data != null);

            return records;
        }


        /// <summary>
        /// Fetches exactly one page using the caller's Skip and Limit, with no looping. A Limit of
        /// 0 omits $top and leaves the page size to the server.
        /// </summary>
        public GetObjectsResponse GetObjectsRaw(GetInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            string resource = $"api/odata/businessObject/{info.ObjectType}";

            var request = CreateRequest(resource, Method.GET);

            if (info.Filter.IsNotNullOrEmpty())
            {
                request.AddParameter("$filter", info.Filter, ParameterType.QueryString);
            }

            if (info.OrderBy.IsNotNullOrEmpty())
            {
                request.AddParameter("$orderBy", FormatOrderBy(info), ParameterType.QueryString);
            }

            if (info.Limit != 0)
            {
                request.AddParameter("$top", info.Limit, ParameterType.QueryString);
            }

            // $skip is always sent, 0 by default.
            request.AddParameter("$skip", info.Skip, ParameterType.QueryString);

            var response = _restClient.Execute<GetObjectsResponse>(request);
            CheckForError(response);

            // A successful response without data becomes an empty page with Count 0, so callers
            // need no null check.
            if (response.Data != null)
            {
                return response.Data;
            }

            return new GetObjectsResponse
            {
                Count = 0,
                Records = new List<SortedDictionary<string, object>>()
            };
        }

        /// <summary>
        /// For example, OrderBy "Name" with Descending true produces "Name desc"; otherwise "Name
        /// asc".
        /// </summary>
        private static string FormatOrderBy(GetInfo info)
        {
            var direction = info.Descending ? "desc" : "asc";
            return info.OrderBy + " " + direction;
        }

        /// <summary>
        /// A transport failure (an error, a time-out or an abort) and a completed request with a
        /// non-success HTTP status both throw. Successful responses return normally.
        /// </summary>
        private static void CheckForError(IRestResponse response)
        {
            if (response.ResponseStatus == ResponseStatus.Error ||
                response.ResponseStatus == ResponseStatus.TimedOut ||
                response.ResponseStatus == ResponseStatus.Aborted)
            {
                // When a transport failure still carries status OK, the client's error message is
                // reported; any other status is reported by its enum name.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    throw new IvantiServiceException("The following error has occurred: " + response.ErrorMessage);
                }

                throw new IvantiServiceException(string.Format("The following HTTP error has occurred: {0}", response.StatusCode));
            }

            if (response.ResponseStatus == ResponseStatus.Completed && !response.IsSuccessful)
            {
                ErrorResponse error = null;

                try
                {
                    // Parsed with JsonConvert directly rather than the client's serializer
                    // settings. A parse failure is replaced by an exception that carries the raw
                    // body.
                    error = JsonConvert.DeserializeObject<ErrorResponse>(response.Content);
                }
                catch (Exception)
                {
                    throw new IvantiServiceException("Failed to deserialize JSON response. Response content: " + response.Content);
                }

                // The description and message lines are joined with newlines, and a missing error
                // or list leaves those parts empty. GetRelations matches phrases in this message,
                // so changing the wording changes which errors it treats as an empty result.
                throw new IvantiServiceException("The following error has occurred: " + error?.ErrorDescription + ", " + string.Join(Environment.NewLine, error?.ErrorMessage ?? new System.Collections.Generic.List<string>()));
            }
        }
    }
}
