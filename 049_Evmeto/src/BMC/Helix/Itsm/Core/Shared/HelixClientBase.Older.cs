/*
 * Wraps the BMC Helix ITSM REST entry operations over Flurl: create, read one or many, update,
 * delete, and attachment download and upload. Request URLs are built from BaseUrl and path
 * segments that start with "entry", and each request carries a fresh access token from the
 * authenticator. Each operation has an async method that does the work and a blocking wrapper that
 * runs it on the thread pool and waits for it. List reads follow the response's links.next URLs
 * page by page. Each public operation passes any FlurlHttpException through HandleHttpException,
 * and the exception it returns is the one the caller sees.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using EnsureThat;
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using NullValueHandling = Flurl.NullValueHandling;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public class HelixClientBase
    {
        public const int DefaultEntryLimit = 500;

        /// <summary>
        /// Asked for a token every time a request is built, so each call carries whatever token the
        /// authenticator returns at that moment.
        /// </summary>
        private readonly IAuthenticator _authenticator;
       
        public HelixClientBase(Url baseUrl, IAuthenticator authenticator, IHttpClientFactory httpClientFactory = null)
        {
            BaseUrl = baseUrl;
            _authenticator = Ensure.Any.IsNotNull(authenticator, nameof(authenticator));

            // FlurlHttp.Configure changes Flurl's global settings, not this instance's.
            // Constructing any client therefore resets the HTTP client factory and serializer for
            // every Flurl call in the process, and the most recently constructed client's settings
            // win.
            FlurlHttp.Configure(settings =>
            {
                // With no factory supplied, Flurl's DefaultHttpClientFactory is used.
                settings.HttpClientFactory = httpClientFactory ?? new DefaultHttpClientFactory();
                // Nulls are written explicitly. Dates are read as DateTimeOffset and kept in UTC,
                // and floating-point numbers are read as decimal so they are not rounded to
                // binary. Enums are written as names, and either names or integers are accepted
                // when reading.
                settings.JsonSerializer = new NewtonsoftJsonSerializer(new JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Include,
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                    DateParseHandling = DateParseHandling.DateTimeOffset,
                    FloatParseHandling = FloatParseHandling.Decimal,
                    Converters = new List<JsonConverter>
                    {
                        new StringEnumConverter { AllowIntegerValues = true }
                    }
                });
            });
        }

        public Url BaseUrl { get; }

        public string CreateEntry(string formName, IDictionary<string, object> values)
        {
            // Running the async method on a thread-pool thread means it does not capture the
            // caller's synchronization context, so blocking here cannot deadlock waiting for that
            // context. GetAwaiter().GetResult() rethrows the original exception rather than an
            // AggregateException.
            return Task.Run(async () => await CreateEntryAsync(formName, values)).GetAwaiter().GetResult();
        }

        public async Task<string> CreateEntryAsync(string formName, IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(formName, nameof(formName));
            Ensure.Any.IsNotNull(values, nameof(values));

            try
            {
                // The body wraps the field map in a "values" object; for example, {"Status":"New"}
                // is sent as {"values":{"Status":"New"}}.
                var response = await CreateRequest("entry", formName)
                    .PostJsonAsync(new { values })
                    .ConfigureAwait(continueOnCapturedContext: false);

                // The server reports the new entry through the Location header, and the id is
                // parsed from there rather than from the body.
                return FlurlExtensions.ParseEntryIdFromLocationHeader(response);
            }
            catch (FlurlHttpException e)
            {
                // HandleHttpException returns the exception instead of throwing it, so the throw
                // happens here in the public method.
                throw await HandleHttpException(e);
            }
        }

        public byte[] GetAttachment(string schemaName, string entryId, string fieldName)
        {
            return Task.Run(async () => await GetAttachmentAsync(schemaName, entryId, fieldName)).GetAwaiter().GetResult();
        }

        public async Task<byte[]> GetAttachmentAsync(string schemaName, string entryId, string fieldName)
        {
            Ensure.String.IsNotNullOrEmpty(schemaName, nameof(schemaName));
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));
            Ensure.String.IsNotNullOrEmpty(fieldName, nameof(fieldName));

            try
            {
                // The GET goes to entry/{schemaName}/{entryId}/attach/{fieldName} and returns the
                // raw response bytes.
                var response = await CreateRequest("entry", schemaName, entryId, "attach", fieldName)
                    .GetBytesAsync()
                    .ConfigureAwait(continueOnCapturedContext: false);

                return response;
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public IList<IDictionary<string, object>> GetEntries(string formName, string query = null, string fields = null, int? offset = null, int? limit = null, string sort = null, bool isAscending = false)
        {
            // An unset offset is passed on as null, so the offset parameter is left off the
            // request. This differs from calling GetEntriesAsync directly, where offset defaults
            // to 0 and is sent.
            return Task.Run(async () => await GetEntriesAsync(formName, query: query, fields: fields, offset: offset, limit: limit, sort: sort, isAscending: isAscending)).GetAwaiter().GetResult();
        }

		public async Task<IList<IDictionary<string, object>>> GetEntriesAsync(string formName, string query = null, string fields = null, int? offset = 0, int? limit = null, string sort = null, bool isAscending = false)
        {
            Ensure.String.IsNotNullOrEmpty(formName, nameof(formName));

            try
            {
                var result = new List<IDictionary<string, object>>();

                // Only spaces are escaped. Because the fields parameter is marked as already
                // encoded, any other character goes out as written; for example, "Short
                // Description,Status" becomes values(Short%20Description,Status).
                string escapedFieldNames = fields?.Replace(" ", "%20");

                // A null offset, a null limit or empty fields leave those parameters off. The sort
                // value comes from FormatSortParam.
                var response = await CreateRequest("entry", formName)
                    .SetQueryParam("q", query)
                    .SetQueryParam("offset", offset, NullValueHandling.Remove)
                    .SetQueryParam("limit", limit, NullValueHandling.Remove)
                    .SetQueryParam("sort", FormatSortParam(sort, isAscending))
                    .SetQueryParam("fields", string.IsNullOrEmpty(fields) ? null : $"values({escapedFieldNames})" , isEncoded: true, NullValueHandling.Remove)
                    .GetJsonAsync<GetEntriesResponse>()
                    .ConfigureAwait(continueOnCapturedContext: false);

                // Only each entry's field map is kept; the per-entry wrapper is dropped.
                result.AddRange(response.Entries.Select(x => x.Properties));

                // Paging stops when "next" is absent or empty.
                var nextUrl = response.Links.Next?.FirstOrDefault();
                // The first page's size becomes the page size requested for every later page.
                var batchSize = result.Count;

                // With no limit, every next link is followed. With a limit, paging stops once the
                // result reaches it. For example, with limit 1200 and a first page of 500, the
                // later requests ask for 500 and then 200.
                while (nextUrl != null && (!limit.HasValue || result.Count < limit))
                {
                    // The server's next link is used as given, including its own query string.
                    var nextPageRequest = CreateRequestFromUrl(nextUrl.Link);

                    if(limit.HasValue)
                        nextPageRequest.SetQueryParam("limit", Math.Min(batchSize, limit.Value - result.Count), NullValueHandling.Remove);

                    response = await nextPageRequest.GetJsonAsync<GetEntriesResponse>()
                        .ConfigureAwait(continueOnCapturedContext: false);

                    result.AddRange(response.Entries.Select(x => x.Properties));
                    nextUrl = response.Links.Next?.FirstOrDefault();
                }

                return result;
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        private static string FormatSortParam(string fieldName, bool isAscending)
        {
            // No field means no sort parameter. Otherwise the direction is appended: "Status" with
            // isAscending false gives "Status.desc".
            if (string.IsNullOrEmpty(fieldName))
                return null;

            if (!isAscending)
                return $"{fieldName}.desc";

            return $"{fieldName}.asc";
        }

        public IDictionary<string, object> GetEntry(string formName, string entryId, string fields = null)
        {
            return Task.Run(async () => await GetEntryAsync(formName, entryId, fields)).GetAwaiter().GetResult();
        }

        public async Task<IDictionary<string, object>> GetEntryAsync(string formName, string entryId, string fields = null)
        {
            Ensure.String.IsNotNullOrEmpty(formName, nameof(formName));
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));

            try
            {
                // Same fields encoding as in GetEntriesAsync. NullValueHandling.Ignore on a fresh
                // URL simply adds no fields parameter when fields is empty.
                var escapedFieldNames = fields?.Replace(" ", "%20");

                var response = await CreateRequest("entry", formName, entryId)
                    .SetQueryParam("fields", string.IsNullOrEmpty(fields) ? null : $"values({escapedFieldNames})", isEncoded: true, NullValueHandling.Ignore) //Flurl escapes parentheses if isEncoded: false           
                    .GetJsonAsync<Entry>()
                    .ConfigureAwait(continueOnCapturedContext: false);

                // Only the entry's field map is returned.
                return response.Properties;
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public void RemoveEntry(string formName, string entryId, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
            Task.Run(async () => await RemoveEntryAsync(formName, entryId, options)).GetAwaiter().GetResult();
        }

        public async Task RemoveEntryAsync(string formName, string entryId, RemoveEntryOptions options = RemoveEntryOptions.None)
        {
            Ensure.String.IsNotNullOrEmpty(formName, nameof(formName));
            Ensure.String.IsNotNullOrEmpty(entryId, nameof(entryId));

            try
            {
                // Flurl turns the array into one "options" parameter per flag string, so several
                // options repeat the parameter name.
                await CreateRequest("entry", formName, entryId)
                    .SetQueryParam("options", options.GetStrings().ToArray(), NullValueHandling.Remove)
                    .DeleteAsync()
                    .ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public void UpdateEntry(string schemaName, string entryId, IDictionary<string, object> values)
        {
            Task.Run(async () => await UpdateEntryAsync(schemaName, entryId, values)).GetAwaiter().GetResult();
        }

        public async Task UpdateEntryAsync(string schemaName, string entryId, IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(schemaName, nameof(schemaName));
            Ensure.Any.IsNotNull(values, nameof(values));

            try
            {
                // PUT carries the same {"values": ...} body shape as CreateEntryAsync, and
                // replaces only the fields present in the map.
                await CreateRequest("entry", schemaName, entryId)
                    .PutJsonAsync(new { values })
                    .ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        public void UploadAttachment(string schemaName, string entryId, string fieldName, AttachmentContent attachment)
        {
            Task.Run(async () => await UploadAttachmentAsync(schemaName, entryId, fieldName, attachment)).GetAwaiter().GetResult();
        }

        public async Task UploadAttachmentAsync(string schemaName, string entryId, string fieldName, AttachmentContent attachment)
        {
            Ensure.String.IsNotNullOrEmpty(schemaName, nameof(schemaName));

            try
            {
                // The attachment field's value is set to the file name, and the bytes travel in a
                // separate part.
                var values = new Dictionary<string, object> { { fieldName, attachment.FileName } };

                // A multipart PUT holds two parts: an "entry" part with the JSON values object,
                // and the file content.
                await CreateRequest("entry", schemaName, entryId)
                    .PutMultipartAsync(content =>
                    {
                        content.AddJson("entry", new { values });

                        // The content part's name ties it to the field; for example, field
                        // "Attachment1" gives the part "attach-Attachment1".
                        content.Add($"attach-{fieldName}", new ByteArrayContent(attachment.Content));
                    })
                    .ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (FlurlHttpException e)
            {
                throw await HandleHttpException(e);
            }
        }

        protected FlurlRequest CreateRequest(params object[] segments)
        {
            var accessToken = _authenticator.GetAccessToken();

            // Flurl's Url is mutable, so BaseUrl is cloned before segments are appended. Without
            // the clone, each request would add its segments to the shared base URL. The token
            // becomes the whole Authorization header value; this code adds no scheme.
            return BaseUrl.Clone()
                .AppendPathSegments(segments)
                .WithAuthorizationHeader(accessToken);
        }

        protected FlurlRequest CreateRequestFromUrl(Url uri)
        {
            var accessToken = _authenticator.GetAccessToken();

            // Used for server-supplied absolute next-page links, which need only the header added.
            return uri
                .WithAuthorizationHeader(accessToken);
        }

        /// <summary>
        /// Subclass helper for typed list responses. It sends the given request, then follows every
        /// next link with no limit, and returns the Entry of each wrapper across all pages.
        /// FlurlHttpException is not converted here.
        /// </summary>
        protected async Task<List<TResult>> GetAllEntries<TResult>(IFlurlRequest request)
        {
            var result = new List<TResult>();
            var response = await request.GetJsonAsync<GetEntriesResponse<TResult>>().ConfigureAwait(continueOnCapturedContext: false);

            result.AddRange(response.Entries.Select(x => x.Entry));

            var nextUrl = response.Links.Next?.FirstOrDefault();

            while (nextUrl != null)
            {
                response = await CreateRequestFromUrl(nextUrl.Link).GetJsonAsync<GetEntriesResponse<TResult>>().ConfigureAwait(continueOnCapturedContext: false);
                result.AddRange(response.Entries.Select(x => x.Entry));
                nextUrl = response.Links.Next?.FirstOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Returns the exception rather than throwing it so callers write "throw await
        /// HandleHttpException(e)".
        /// </summary>
        protected static async Task<Exception> HandleHttpException(FlurlHttpException e)
        {
            // Reads the error body as an array of messages; when there is no body, or it is not
            // such an array, the Flurl message is used instead.
            ErrorMessage[] error;
            try
            {
                error = await e.GetResponseJsonAsync<ErrorMessage[]>();
            }
            catch (Exception parseException) when (parseException is FlurlHttpException || parseException is JsonException)
            {
                // A body that cannot be read or parsed as JSON falls back to the Flurl message
                // below.
                error = null;
            }

            if (error == null)
                return new HelixClientException(e.Message);

            // A parsed error array is turned into the returned exception by ToServiceException.
            return error.ToServiceException();
        }

        /// <summary>
        /// Traces the request URL, body and, when a response came back, its status code. Response
        /// is null when the call failed before any response arrived.
        /// </summary>
        private static void AfterCall(FlurlCall obj)
        {
            Trace.WriteLine($"Request URL: {obj.Request.Url}");
            Trace.WriteLine($"Request Body: {obj.RequestBody}");

            if (obj.Response != null)
                Trace.WriteLine($"Response Status: {obj.Response.StatusCode}");
        }

        /// <summary>
        /// Traces the request URL and body before sending.
        /// </summary>
        private static void BeforeCall(FlurlCall obj)
        {
            Trace.WriteLine($"Request URL: {obj.Request.Url}");
            Trace.WriteLine($"Request Body: {obj.RequestBody}");
        }
    }
}
