/*
 * Wraps a REST API under ATServicesRest/v1.0 behind blocking methods that read entity metadata and
 * create, read, query, update and delete records. Each public call gets a cached Flurl client from
 * BuildRestClient and runs its request through the retry policy built in the constructor. It then
 * blocks on the result with AsyncContext.Run. Authentication travels as three headers from
 * GetHeaders on every request. HTTP failures that outlast the retries become
 * AutotaskServiceException through HandleError. GetItem reshapes records so that user-defined
 * fields become a nested name-to-value dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using EnsureThat;
using Flurl.Http;
using Flurl.Http.Configuration;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Nito.AsyncEx;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Polly.Retry;

namespace Evmeto.IntegrationLibrary.Autotask.Service
{
    public class AutotaskService : IAutotaskService, IDisposable
    {
        private readonly AutotaskServiceConfiguration _config;
        private readonly ILogger _logger;
        private const string ApiVersion = "v1.0";
        private bool _disposed;

        /// <summary>
        /// Built once per instance from the configuration and shared by every request. It retries
        /// only HTTP 429 responses, as ExceptionFilter decides.
        /// </summary>
        private readonly AsyncRetryPolicy _asyncRetryPolicy;

        public AutotaskService(AutotaskServiceConfiguration config)
            : this(config, NullLogger.Instance)
        {
        }

        public AutotaskService(AutotaskServiceConfiguration config, ILogger logger)
        {
            _config = config;
            _logger = logger;
            _asyncRetryPolicy = BuildRetryPolicy(config);
            // Hooked before any request is made, so the dependency assemblies listed in
            // AssemblyResolver load from this library's folder when the runtime cannot find them.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.OnAssemblyResolve;
            ConfigureServicePointManager(config);
        }

        ~AutotaskService()
        {
            Dispose(false);
        }

        public AutotaskServiceConfiguration Configuration => _config;

        private static void ConfigureServicePointManager(AutotaskServiceConfiguration config)
        {
            // Only https server URLs touch this process-wide setting. The |= adds TLS 1.2 and
            // keeps whatever protocols were already enabled.
            if (config.ServerUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
        }

        public ApiEntity GetEntity(string endpoint)
        {
            try
            {
                IFlurlClient restClient = BuildRestClient();
                // All three requests start before any is waited on, so the metadata, the field
                // list and the user-defined field list can be fetched at the same time. Each
                // request has its own retry run.
                var entityInformationTask = _asyncRetryPolicy.ExecuteAsync(async () => await restClient.Request(_config.ServerUrl)
                    .AppendPathSegment(PathSegment + "/" + endpoint + "/entityInformation", false)
                    .WithHeaders(GetHeaders())
                    .GetJsonAsync<ApiEntityInfo>());

                var entityInformationFieldsTask = _asyncRetryPolicy.ExecuteAsync(async () => await restClient
                    .Request(_config.ServerUrl)
                    .AppendPathSegment(
                        PathSegment + "/" + endpoint + "/entityInformation/fields", false)
                    .WithHeaders(GetHeaders())
                    .GetJsonAsync<ApiEntityFields>());

                var entityInformationUserDefinedFieldsTask =
                    _asyncRetryPolicy.ExecuteAsync(
                        async () => await restClient.Request(_config.ServerUrl)
                            .AppendPathSegment(
                                PathSegment + "/" + endpoint + "/entityInformation/userDefinedFields", false)
                            .WithHeaders(GetHeaders())
                            .GetJsonAsync<ApiEntityUserDefinedFields>());

                // The replies are waited on in order. A null body for any of them ends the call
                // with an AutotaskServiceException before the next reply is examined.
                var entityInformation = AsyncContext.Run(async () => await entityInformationTask);
                if (entityInformation == null)
                {
                    throw new AutotaskServiceException("An error occurred retrieving entity information.");
                }
                var entityFields = AsyncContext.Run(async () => await entityInformationFieldsTask);
                if (entityFields == null)
                {
                    throw new AutotaskServiceException("An error occurred retrieving entity fields.");
                }
                var entityUserDefinedFields = AsyncContext.Run(async () => await entityInformationUserDefinedFieldsTask);
                if (entityUserDefinedFields == null)
                {
                    throw new AutotaskServiceException("An error occurred retrieving entity user defined fields.");
                }

                // Both field lists are attached to the entity from the first reply, so the
                // returned ApiEntity carries all three answers.
                entityInformation.Entity.ApiFields = entityFields.Fields;
                entityInformation.Entity.ApiUserDefinedFields = entityUserDefinedFields.Fields;
                return entityInformation.Entity;
            }
            catch (FlurlHttpException e)
            {
                // Only Flurl HTTP errors are translated here; an AutotaskServiceException thrown
                // above for a null reply passes through unchanged.
                throw HandleError("The following HTTP error occurred retrieving entity information.", e);
            }
        }

        public long CreateResource(string endpoint, Dictionary<string, object> inputData)
        {
            try
            {
                IFlurlClient restClient = BuildRestClient();

                // POSTs the caller's dictionary as JSON to the collection endpoint. The reply is
                // deserialized into Item, and only its ItemId is returned.
                var createResourceTask = _asyncRetryPolicy.ExecuteAsync(async () => await restClient
                    .Request(_config.ServerUrl)
                    .AppendPathSegment(PathSegment + "/" + endpoint, false)
                    .WithHeaders(GetHeaders())
                    .PostJsonAsync(inputData)
                    .ReceiveJson<Item>());

                var item = AsyncContext.Run(async () => await createResourceTask);

                return item.ItemId;
            }
            catch (FlurlHttpException e)
            {
                throw HandleError("The following HTTP error occurred creating resource:", e);
            }
        }

        /// <summary>
        /// Minimal reply shape shared by create, update and delete, which all return the affected
        /// record's id.
        /// </summary>
        public class Item
        {
            public long ItemId { get; set; }
        }

        public long DeleteResource(string endpoint, long resourceId)
        {
            try
            {
                IFlurlClient restClient = BuildRestClient();

                var deleteResourceTask = _asyncRetryPolicy.ExecuteAsync(async () => await restClient
                    .Request(_config.ServerUrl)
                    .AppendPathSegment($"{PathSegment}/{endpoint}/{resourceId}", false)
                    .WithHeaders(GetHeaders())
                    .DeleteAsync()
                    .ReceiveJson<Item>());

                var item = AsyncContext.Run(async () => await deleteResourceTask);

                return item.ItemId;
            }
            catch (FlurlHttpException e)
            {
                throw HandleError("The following HTTP error occurred deleting resource:", e);
            }
        }

        public long UpdateResource(string endpoint, long resourceId, Dictionary<string, object> inputData)
        {
            try
            {
                IFlurlClient restClient = BuildRestClient();
                // The caller's dictionary is changed in place: an existing "id" is overwritten
                // with resourceId, otherwise one is added. This is needed because the PATCH below
                // targets the collection endpoint, so only the body identifies the record.
                if (inputData.ContainsKey("id"))
                {
                    inputData["id"] = resourceId;
                }
                else
                {
                    inputData.Add("id", resourceId);
                }

                var updateResourceTask = _asyncRetryPolicy.ExecuteAsync(async () => await restClient
                    .Request(_config.ServerUrl)
                    .AppendPathSegment(PathSegment + "/" + endpoint, false)
                    .WithHeaders(GetHeaders())
                    .PatchJsonAsync(inputData)
                    .ReceiveJson<Item>());

                var item = AsyncContext.Run(async () => await updateResourceTask);

                return item.ItemId;
            }
            catch (FlurlHttpException e)
            {
                throw HandleError("The following HTTP error occurred updating resource:", e);
            }
        }

        public GetResourceResponse GetResource(string endpoint, long resourceId)
        {
            try
            {
                IFlurlClient restClient = BuildRestClient();

                var getResourceTask = _asyncRetryPolicy.ExecuteAsync(async () => await restClient
                    .Request(_config.ServerUrl)
                    .AppendPathSegment($"{PathSegment}/{endpoint}/{resourceId}", false)
                    .WithHeader("accept", "application/json")
                    .WithHeader("Content-Type", "application/json")
                    .WithHeaders(GetHeaders())
                    .WithSettings(s => s.JsonSerializer = new DefaultJsonSerializer(new JsonSerializerOptions
                    {
                        Converters = {new ObjectToInferredTypeConverter()},
                        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
                    }))
                    .GetJsonAsync<Resource>());

                var response = AsyncContext.Run(async () => await getResourceTask);

                // The single record goes through GetItem so it has the same shape as records from
                // GetResources.
                return new GetResourceResponse()
                {
                    Record = GetItem(response.Item)
                };
            }
            catch (FlurlHttpException e)
            {
                throw HandleError("The following HTTP error occurred retrieving resource.", e);
            }
        }

        public GetResourcesResponse GetResources(GetResourceInfo info)
        {
            try
            {
                IFlurlClient restClient = BuildRestClient();

                var getResourcesTask = _asyncRetryPolicy.ExecuteAsync(async () => await restClient
                    .Request(_config.ServerUrl)
                    .AppendPathSegment(PathSegment + "/" + info.Entity.Endpoint + "/query", false)
                    .WithHeader("accept", "application/json")
                    .WithHeader("Content-Type", "application/json")
                    .WithHeaders(GetHeaders())
                    .WithSettings(s => s.JsonSerializer = new DefaultJsonSerializer(new JsonSerializerOptions
                    {
                        Converters = {new ObjectToInferredTypeConverter()},
                        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
                    }))
                    .PostJsonAsync(info.ToJsonObject())
                    .ReceiveJson<Resources>());

                var resources = AsyncContext.Run(async () => await getResourcesTask);
                var items = new List<SortedDictionary<string, object>>();
                GetItems(resources, items);

                if (info.Limit == 0) // Caller requesting all resources, not just a subset.
                {
                    // Each page's nextPageUrl is followed, posting the same query body again,
                    // until a page reports none. With a nonzero Limit only the first page is kept.
                    while (resources.PageDetails.nextPageUrl != null)
                    {
                        var resourcesContinuationTask = _asyncRetryPolicy.ExecuteAsync(async () => await restClient
                            .Request(resources.PageDetails.nextPageUrl)
                            .WithHeader("accept", "application/json")
                            .WithHeader("Content-Type", "application/json")
                            .WithHeaders(GetHeaders())
                            .WithSettings(s => s.JsonSerializer = new DefaultJsonSerializer(new JsonSerializerOptions
                            {
                                Converters = {new ObjectToInferredTypeConverter()},
                                PropertyNamingPolicy = JsonNamingPolicy.CamelCase
                            }))
                            .PostJsonAsync(info.ToJsonObject())
                            .ReceiveJson<Resources>());

                        // resources is replaced on each pass, so the while condition reads the
                        // newest page's link, while items keeps growing.
                        resources = AsyncContext.Run(async () => await resourcesContinuationTask);
                        GetItems(resources, items);
                    }
                }

                // Count is the number of records gathered over all fetched pages; for example,
                // pages of 500 and 120 give 620.
                return new GetResourcesResponse()
                {
                    Records = items,
                    Count = items.Count
                };
            }
            catch (FlurlHttpException e)
            {
                throw HandleError($"The following HTTP error occurred retrieving {info.Entity.Name} resource:", e);
            }
        }

        /// <summary>
        /// Returns the exception rather than throwing it, so callers write throw HandleError(...).
        /// It first reads the response body as an Error and joins its Errors with ", ". If that
        /// fails for any reason, such as no body, another shape or missing Errors, the bare catch
        /// falls back to the HTTP exception's own message. Either way the FlurlHttpException is
        /// kept as the inner exception.
        /// </summary>
        private AutotaskServiceException HandleError(string message, FlurlHttpException e)
        {
            try
            {
                var error = AsyncContext.Run(async () => await e.GetResponseJsonAsync<Error>());
                return new AutotaskServiceException(message + " " + string.Join(", ", error.Errors), e);
            }
            catch
            {
                return new AutotaskServiceException(message + " " + e.Message, e);
            }
        }

        /// <summary>
        /// Shape of an error reply body, read only by HandleError.
        /// </summary>
        public class Error
        {
            public List<string> Errors { get; set; }
        }

        public class Resource
        {
            public SortedDictionary<string, object> Item { get; set; }
        }

        /// <summary>
        /// One page of query results; PageDetails.nextPageUrl drives the paging loop in
        /// GetResources.
        /// </summary>
        public class Resources
        {
            public List<SortedDictionary<string, object>> Items { get; set; }
            public PageDetails PageDetails { get; set; }
        }

        public class PageDetails
        {
            public int Count { get; set; }
            public int RequestCount { get; set; }
            public string prevPageUrl { get; set; }
            public string nextPageUrl { get; set; }
        }

        /// <summary>
        /// Appends instead of replacing, so GetResources can call it once per page into one list.
        /// </summary>
        private void GetItems(Resources resources, List<SortedDictionary<string, object>> items)
        {
            items.AddRange(resources.Items.Select(GetItem));
        }

        /// <summary>
        /// Builds a new dictionary rather than editing the one given. Every key except
        /// userDefinedFields is copied as is, and userDefinedFields becomes a dictionary from each
        /// field's Name to its Value. That key is always present in the result and is empty when
        /// the record had none. For example, a record with an id and two user-defined fields named
        /// A and B comes back with the id plus a nested dictionary keyed A and B. A repeated field
        /// name makes Add throw.
        /// </summary>
        private SortedDictionary<string, object> GetItem(SortedDictionary<string, object> item)
        {
            var items = new SortedDictionary<string, object>();
            var userDefinedFields = new SortedDictionary<string, object>();

            foreach (var srcItem in item.Where(a => a.Key != "userDefinedFields"))
            {
                items.Add(srcItem.Key, srcItem.Value);
            }

            if (item.TryGetValue("userDefinedFields", out var udfData))
            {
                // The value must arrive as a JsonElement, or the cast throws. Its raw JSON is then
                // deserialized again as a list of UserDefinedFieldDataOutput.
                var element = (JsonElement)udfData;
                foreach (var fieldOutput in 
                    JsonSerializer.Deserialize<List<UserDefinedFieldDataOutput>>(element.GetRawText()))
                {
                    userDefinedFields.Add(fieldOutput.Name,fieldOutput.Value);
                }
            }

            items.Add("userDefinedFields", userDefinedFields);
            return items;
        }

        private AsyncRetryPolicy BuildRetryPolicy(AutotaskServiceConfiguration config)
        {
            // Only a FlurlHttpException that passes ExceptionFilter is retried. Anything else, or
            // a 429 still returned after the last delay, reaches the caller's catch. Each retry
            // logs a warning with the whole message chain.
            AsyncRetryPolicy asyncRetryPolicy =
                Policy.Handle<FlurlHttpException>(ExceptionFilter)
                    .WaitAndRetryAsync(
                        SmartDelay(config),
                        (ex, timeSpan, retryCount, context) => { _logger.LogWarning($"The following error has occurred: {ex.GetMessageChain()}"); }
                    );
            return asyncRetryPolicy;
        }

        private List<TimeSpan> SmartDelay(AutotaskServiceConfiguration config)
        {
            // Decorrelated jitter yields RetryCount delays bounded by RetryIntervalSeconds and
            // twice that value. With the defaults that means five delays between 30 and 60
            // seconds. The length of the list sets how many retries the policy makes.
            var delay = Backoff.AwsDecorrelatedJitterBackoff(
                TimeSpan.FromSeconds(config.RetryIntervalSeconds),
                TimeSpan.FromSeconds(config.RetryIntervalSeconds * 2), _config.RetryCount);
            return delay.ToList();
        }

        private bool ExceptionFilter(FlurlHttpException ex)
        {
            // 429 is the rate-limit status. Every other status is not retried, and neither is a
            // failure with no status.
            if (ex.StatusCode == 429)
            {
                return true;
            }

            return false;
        }

        private IFlurlClient BuildRestClient()
        {
            string restUrl = Configuration.ServerUrl;
            string instanceKey = string.IsNullOrEmpty(_config.WebProxyUrl)
                ? restUrl + "_" + Configuration.ApiIntegrationCode
                : restUrl + "_" + Configuration.ApiIntegrationCode + "_" + _config.WebProxyUrl;

            // GetOrAdd runs the configure callback only when the key is first added. The timeout
            // and proxy of whichever service created the client stay in force for later services
            // with the same key.
            return FlurlHttp.Clients.GetOrAdd(instanceKey, restUrl, (builder) =>
            {
                builder.WithTimeout(_config.HttpRequestTimeoutSeconds);
                builder.ConfigureInnerHandler(ConfigureInnerHandler);
            });
        }

        private void ConfigureInnerHandler(HttpClientHandler httpClientHandler)
        {
            var hasProxy = !string.IsNullOrEmpty(_config.WebProxyUrl);
            if (!hasProxy)
            {
                return;
            }
            
            httpClientHandler.Proxy = new WebProxy(_config.WebProxyUrl);
            // Credentials are set only when a username is given; a password on its own is not
            // used.
            if (!string.IsNullOrEmpty(_config.WebProxyUsername))
            {
                httpClientHandler.Proxy.Credentials = new NetworkCredential(_config.WebProxyUsername, _config.WebProxyPassword);
            }
            httpClientHandler.UseProxy = hasProxy;
        }

        private string PathSegment => "ATServicesRest/" + ApiVersion;

        /// <summary>
        /// Sent on every request; the values come straight from configuration and are not checked
        /// here.
        /// </summary>
        private Dictionary<string, string> GetHeaders()
        {
            return new Dictionary<string, string>
            {
                {"ApiIntegrationCode", _config.ApiIntegrationCode},
                {"UserName", _config.Username},
                {"Secret", _config.Secret}
            };
        }

        public void Dispose()
        {
            
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only records the disposed flag, so repeated calls change nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }
    }
}
