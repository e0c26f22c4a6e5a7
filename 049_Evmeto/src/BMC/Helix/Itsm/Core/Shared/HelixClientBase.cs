/*
 * Wraps the BMC Helix ITSM REST entry endpoints in synchronous and asynchronous methods that
 * create, read, update and delete form entries and their attachments. Each public operation checks
 * its arguments and builds a request through CreateRequest, which appends path segments to the
 * base URL and attaches a freshly fetched access token. It then sends the request with Flurl. List
 * reads follow the server's next links page by page, and each follow-up request is rebuilt with
 * CreateRequestFromUrl. Every FlurlHttpException is turned by HandleHttpException into a
 * HelixClientException that carries any error messages from the response body. The constructor
 * writes TLS, proxy and JSON options into Flurl's shared client defaults, and later requests pick
 * these up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using EnsureThat;
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using Flurl.Http.Content;
using Flurl.Http.Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public class HelixClientBase
    {
        /// <summary>
        /// Asked for a token on every request, so any caching or refreshing of tokens is up to the
        /// authenticator itself.
        /// </summary>
        private readonly IAuthenticator _authenticator;
        public const int DefaultEntryLimit = 500;

        public HelixClientBase(HelixClientSettings clientSettings)
        {
            BaseUrl = clientSettings.BaseUrl;
            _authenticator = clientSettings.Authenticator;

            // These are defaults of Flurl's global client cache rather than of a client owned by
            // this instance. Constructing another instance with different settings configures them
            // again.
            FlurlHttp.Clients.WithDefaults(builder =>
            {
                builder.ConfigureInnerHandler(innerHandler =>
                {
                    if (clientSettings.DisableCertificateValidation)
                    {
                        // Because the callback always returns true, the handler accepts any server
                        // certificate, whatever chain or policy errors were reported.
                        innerHandler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => true;
                    }

                    if (clientSettings.ProxyServer != null)
                    {
                        // A null ProxyCredentials leaves the proxy without credentials.
                        innerHandler.Proxy = new WebProxy(clientSettings.ProxyServer)
                        {
                            Credentials = clientSettings.ProxyCredentials
                        };
                    }
                });

                // Used for request bodies and parsed responses alike. Null values are written out
                // rather than dropped and DateTime values are handled as UTC. Date strings are
                // read as DateTimeOffset, and non-integer numbers are read as decimal instead of
                // double. Enums are written as names, while numeric enum values are still
                // accepted.
                var jsonSettings = new JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Include,
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                    DateParseHandling = DateParseHandling.DateTimeOffset,
                    FloatParseHandling = FloatParseHandling.Decimal,
                    Converters = new List<JsonConverter>
                        {
                            new StringEnumConverter
                            {
                                AllowIntegerValues = true
                            }
                        },
                };

                builder.WithSettings(settings =>
                    settings.JsonSerializer = new NewtonsoftJsonSerializer(jsonSettings));
            });
        }

        /// <summary>
        /// Converted implicitly from the settings' Uri. This one instance is the starting point for
        /// every request built by CreateRequest.
        /// </summary>
        public Url BaseUrl { get; }

        public string CreateEntry(string formName, IDictionary<string, object> values)
        {
            // Runs the async version on a thread-pool thread and blocks until it finishes, so no
            // caller synchronization context is captured. GetAwaiter().GetResult() rethrows the
            // original exception rather than an AggregateException. The other synchronous wrappers
            // follow the same pattern.
            return Task.Run(async () => await CreateEntryAsync(formName, values)).GetAwaiter().GetResult();
        }

        public async Task<string> CreateEntryAsync(string formName, IDictionary<string, object> values)
        {
            Ensure.That(formName, nameof(formName)).IsNotNullOrEmpty();
            Ensure.That(values, nameof(values)).IsNotNull();

            try
            {
                var request = CreateRequest("entry", formName);

                // The body nests the field map under a single values property, e.g. {"values":
                // {"Status": "New"}}. UpdateEntryAsync sends the same shape with PUT.
                var result = await request
                    .PostJsonAsync(new
                    {
                        values
                    }).ConfigureAwait(false);

                // The returned id is taken from the POST response by
                // ParseEntryIdFromLocationHeader, not from a JSON body.
                return result.ParseEntryIdFromLocationHeader();
            }
            catch (FlurlHttpException ex)
            {
                // HandleHttpException returns the exception rather than throwing it, so this throw
                // is what propagates the HelixClientException.
                throw await HandleHttpException(ex);
            }
        }

        public byte[] GetAttachment(string schemaName, string entryId, string fieldName)
        {
            return Task.Run(async () => await GetAttachmentAsync(schemaName, entryId, fieldName)).GetAwaiter().GetResult();
        }
        
        public async Task<byte[]> GetAttachmentAsync(string schemaName, string entryId, string fieldName)
        {
            Ensure.That(schemaName, nameof(schemaName)).IsNotNullOrEmpty();
            Ensure.That(entryId, nameof(entryId)).IsNotNullOrEmpty();
            Ensure.That(fieldName, nameof(fieldName)).IsNotNullOrEmpty();

            try
            {
                // Targets BaseUrl/entry/{schemaName}/{entryId}/attach/{fieldName}. The response
                // bytes are returned as they are, with no JSON parsing.
                var request = CreateRequest("entry", schemaName, entryId, "attach", fieldName);

                return await request.GetBytesAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await HandleHttpException(ex);
            }
        }

        public IList<IDictionary<string, object>> GetEntries(string formName,
                                                             string query = null,
                                                             string fields = null,
                                                             int? offset = null,
                                                             int? limit = null,
                                                             string sort = null,
                                                             bool isAscending = false)
        {
            return Task.Run(async () => await GetEntriesAsync(formName, query, fields, offset, limit, sort, isAscending)).GetAwaiter().GetResult();
        }

        public async Task<IList<IDictionary<string, object>>> GetEntriesAsync(string formName,
                                                                              string query = null,
                                                                              string fields = null,
                                                                              int? offset = 0,
                                                                              int? limit = null,
                                                                              string sort = null,
                                                                              bool isAscending = false)
        {
            Ensure.That(formName, nameof(formName)).IsNotNullOrEmpty();

            try
            {
                var result = new List<IDictionary<string, object>>();

                // Spaces are escaped by hand because the fields parameter below is added without
                // Flurl's encoding, e.g. "Last Name,Status" is sent as values(Last%20Name,Status).
                var formattedFields = fields?.Replace(" ", "%20");

                // Flurl leaves out any parameter whose value is null, so an unset query, offset,
                // limit, sort or fields adds nothing to the URL. The final true marks the fields
                // value as already encoded.
                var request = CreateRequest("entry", formName)
                    .SetQueryParam("q", query)
                    .SetQueryParam("offset", offset)
                    .SetQueryParam("limit", limit)
                    .SetQueryParam("sort", FormatSortParam(sort, isAscending))
                    .SetQueryParam("fields", string.IsNullOrEmpty(fields) ? null : $"values({formattedFields})", true); // Don't encode when looking things up.

                // Only the first page is fetched here. Its size becomes the page size used to trim
                // later requests.
                var response = await request.GetJsonAsync<GetEntriesResponse>().ConfigureAwait(false);

                result.AddRange(response.Entries.Select(x => x.Properties));

                var nextLink = response.Links.Next?.FirstOrDefault();
                // Taken from the first page only. When a limit is set, it caps the size of every
                // later page request.
                var batchSize = result.Count;

                // Stops when the server returns no next link or, when a limit is set, once enough
                // entries are collected. Example: with limit 1200 and pages of 500, the requests
                // ask for 500, then min(500, 700) = 500, then min(500, 200) = 200, ending with
                // 1200 entries. Without a limit, every page is read.
                while (nextLink != null
                    && (!limit.HasValue || result.Count < limit))
                {
                    // The next link has the correct query format, so rebuild a request
                    // from it.
                    var nextRequest = CreateRequestFromUrl(nextLink.Link);

                    // BUt respect the original overall limit
                    if (limit.HasValue)
                    {
                        // Overrides the limit carried in the next link, so the last page asks only
                        // for the entries still missing.
                        nextRequest.SetQueryParam("limit", Math.Min(batchSize, limit.Value - result.Count));
                    }

                    response = await nextRequest.GetJsonAsync<GetEntriesResponse>().ConfigureAwait(false);
                    result.AddRange(response.Entries.Select(x => x.Properties));
                    nextLink = response.Links.Next?.FirstOrDefault();
                }

                return result;
            }
            catch (FlurlHttpException ex)
            {
                throw await HandleHttpException(ex);
            }
        }

        /// <summary>
        /// Builds the field.asc or field.desc form, e.g. ("Submit Date", false) gives "Submit
        /// Date.desc". Since isAscending defaults to false, sorting is descending unless asked
        /// otherwise. A null or empty field yields null, so no sort parameter is sent.
        /// </summary>
        private static string FormatSortParam(string fieldName, bool isAscending)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                return null;
            }

            if (!isAscending)
            {
                return $"{fieldName}.desc";
            }

            return $"{fieldName}.asc";
        }

        public IDictionary<string, object> GetEntry(string formName, string entryId, string fields = null)
        {
            return Task.Run(async () => await GetEntryAsync(formName, entryId, fields)).GetAwaiter().GetResult();
        }

        public async Task<IDictionary<string, object>> GetEntryAsync(string formName, string entryId, string fields = null)
        {
            Ensure.That(formName, nameof(formName)).IsNotNullOrEmpty();
            Ensure.That(entryId, nameof(entryId)).IsNotNullOrEmpty();

            try
            {
                // Unlike GetEntriesAsync, this fields value goes through Flurl's normal encoding
                // and is not escaped by hand.
                var getEntriesResult = await CreateRequest("entry", formName, entryId)
                    .SetQueryParam("fields", string.IsNullOrEmpty(fields) ? null : $"values({fields})")
                    .GetJsonAsync<Entry>().ConfigureAwait(false);

                return getEntriesResult.Properties;
            }
            catch (FlurlHttpException ex)
            {
                throw await HandleHttpException(ex);
            }
        }

        public void RemoveEntry(string formName, string entryId, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
            Task.Run(async () => await RemoveEntryAsync(formName, entryId, options)).GetAwaiter().GetResult();
        }

        public async Task RemoveEntryAsync(string formName, string entryId, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
            Ensure.That(formName, nameof(formName)).IsNotNullOrEmpty();
            Ensure.That(entryId, nameof(entryId)).IsNotNullOrEmpty();

            try
            {
                var request = CreateRequest("entry", formName, entryId);

                // Each option string becomes its own options query parameter, because Flurl
                // repeats the name once for each array element.
                await request
                    .SetQueryParam("options", RemoveEntryOptionsEx.GetStrings(options).ToArray())
                    .DeleteAsync().ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await HandleHttpException(ex);
            }
        }

        public void UpdateEntry(string schemaName, string entryId, IDictionary<string, object> values)
        {
            Task.Run(async () => await UpdateEntryAsync(schemaName, entryId, values)).GetAwaiter().GetResult();
        }

        public async Task UpdateEntryAsync(string schemaName, string entryId, IDictionary<string, object> values)
        {
            Ensure.That(schemaName, nameof(schemaName)).IsNotNullOrEmpty();
            Ensure.That(values, nameof(values)).IsNotNull();

            try
            {
                var request = CreateRequest("entry", schemaName, entryId);

                await request
                    .PutJsonAsync(new
                    {
                        values
                    }).ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await HandleHttpException(ex);
            }

        }

        public void UploadAttachment(string schemaName, string entryId, string fieldName, AttachmentContent attachment)
        {
            Task.Run(async () => await UploadAttachmentAsync(schemaName, entryId, fieldName, attachment)).GetAwaiter().GetResult();
        }

        public async Task UploadAttachmentAsync(string schemaName, string entryId, string fieldName, AttachmentContent attachment)
        {
            Ensure.That(schemaName, nameof(schemaName)).IsNotNullOrEmpty();

            try
            {
                // The JSON part maps the attachment field to the file name, and the raw bytes
                // travel in a separate part.
                var values = new Dictionary<string, object>
                {
                    {fieldName, attachment.FileName }
                };

                // Sent as a multipart PUT to the existing entry. One part named entry holds the
                // JSON values and the other holds the file content.
                await CreateRequest("entry", schemaName, entryId).PutMultipartAsync(content =>
                {
                    content.AddJson("entry", new
                    {
                        values
                    });

                    // The part name pairs the bytes with the field, e.g. field Attachment01 gives
                    // the part attach-Attachment01.
                    content.Add("attach-" + fieldName, new ByteArrayContent(attachment.Content));
                }).ConfigureAwait(false);
            }
            catch (FlurlHttpException ex)
            {
                throw await HandleHttpException(ex);
            }
        }

        /// <summary>
        /// Every request gets a new token from the authenticator, so a paging loop asks for one
        /// token per page.
        /// </summary>
        protected FlurlRequest CreateRequest(params object[] segments)
        {
            var authToken = _authenticator.GetAccessToken();
            // AppendPathSegments changes the Url it is called on, so without Clone every request
            // would keep lengthening the shared BaseUrl. Segments are appended in order and each
            // is encoded, e.g. ("entry", "Form1", "E1") gives BaseUrl/entry/Form1/E1.
            return BaseUrl.Clone().AppendPathSegments(segments).WithAuthorizationHeader(authToken);
        }

        protected FlurlRequest CreateRequestFromUrl(Url uri)
        {
            var authToken = _authenticator.GetAccessToken();
            // The server's URL is used exactly as given, keeping its offset and other query
            // values. Only the authorization header is added.
            return uri.WithAuthorizationHeader(authToken);
        }

        /// <summary>
        /// Uses the same paging as GetEntriesAsync but with no limit. It follows next links until
        /// none remain and returns each entry's Entry value typed as TResult. The caller passes a
        /// fully built request whose first page is read as it is.
        /// </summary>
        protected async Task<List<TResult>> GetAllEntries<TResult>(IFlurlRequest request)
        {
            var items = new List<TResult>();

            // Get the first page
            var response = await request.GetJsonAsync<GetEntriesResponse<TResult>>().ConfigureAwait(false);

            // And add the content..
            items.AddRange(response.Entries.Select(x => x.Entry));

            var nextLink = response.Links.Next?.FirstOrDefault();

            while (nextLink != null)
            {
                // The next link has the correct query format, so rebuild a request
                // from it.
                var nextRequest = CreateRequestFromUrl(nextLink.Link);

                response = await nextRequest.GetJsonAsync<GetEntriesResponse<TResult>>().ConfigureAwait(false);
                items.AddRange(response.Entries.Select(x => x.Entry));
                nextLink = response.Links.Next?.FirstOrDefault();
            }

            return items;
        }

        /// <summary>
        /// Builds the exception for callers to throw. The message is the Flurl message passed
        /// through EnsureEndsWith(". "), then a space and the formatted server error messages. When
        /// the body is missing, null, unreadable or not a JSON error array, only the Flurl message
        /// is kept.
        /// </summary>
        protected static async Task<Exception> HandleHttpException(FlurlHttpException e)
        {
            // We want to retrieve the error response so we can include the specific BMC Helix error messages.
            var exceptionMessage = e.Message.EnsureEndsWith(". ");
            ErrorMessage[] errorResponse;
            try
            {
                // A JSON null body becomes an empty array, so the Any check below never sees null.
                errorResponse = await e.GetResponseJsonAsync<ErrorMessage[]>().ConfigureAwait(false) ?? System.Array.Empty<ErrorMessage>();
            }
            catch (Exception parseException) when (parseException is FlurlHttpException || parseException is JsonException)
            {
                // Only Flurl read failures and JSON parse failures are absorbed here. Any other
                // exception raised while reading the body propagates in place of the HTTP error.
                errorResponse = System.Array.Empty<ErrorMessage>();
            }

            return new HelixClientException(errorResponse.Any() ? exceptionMessage + " " + errorResponse.FormatErrorMessages() : exceptionMessage);
        }
        

        private static void AfterCall(FlurlCall obj)
        {
            Trace.WriteLine($"Request URL: {obj.Request.Url}");
            Trace.WriteLine("Request Body: " + obj.RequestBody);

            var response = obj.Response;
            if (response != null)
            {
                Trace.WriteLine($"Response Status: {response.StatusCode}");
            }
        }

        private static void BeforeCall(FlurlCall obj)
        {
            Trace.WriteLine($"Request URL: {obj.Request.Url}");
            Trace.WriteLine("Request Body: " + obj.RequestBody);

            foreach (var header in obj.Request.Headers)
            {
                var headerValue = string.Equals(header.Name, "Authorization", StringComparison.OrdinalIgnoreCase) ? "***" : header.Value;
                Trace.WriteLine($"Header {header.Name}: {headerValue}");
            }
        }
    }
}
