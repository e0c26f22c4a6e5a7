/*
 * Sends ServiceNow REST calls through a single RestSharp client that the constructor configures
 * once from ServiceNowConfig. That setup covers a base URL ending in /api/{version}, the
 * authenticator, a cookie jar, the timeout, an optional proxy and, for https, TLS 1.2 plus a
 * certificate check. Each public call builds a request relative to that base URL with
 * CreateRequest, executes it for a typed result and hands the response to a matching checker.
 * DownloadBytes checks success itself instead.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serialization.Json;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service;

/// <summary>
/// Wraps ServiceNow's REST API
/// </summary>
public class RestClient : IRestClient
{
    private const string ApplicationJson = @"application/json";
    private const string ApiVersionNow = "now";
    private const int DefaultTimeoutSeconds = 100;
    private const string UserAgent = "Evmeto Integration for ServiceNow";

    /// <summary>
    /// There is one RestSharp client per instance, so its cookies, timeout and proxy are shared by
    /// every call made through this wrapper.
    /// </summary>
    private readonly RestSharp.RestClient _restClient = new RestSharp.RestClient();

    public RestClient(ServiceNowConfig config)
    {
        Configuration = config;
        InitRestClient(config);
    }

    public ServiceNowConfig Configuration { get; }

    /// <summary>
    /// Sets the timeout for REST requests.
    /// </summary>
    /// <param name="value">Timeout.</param>
    public void SetTimeout(TimeSpan value)
    {
        // Overrides the config timeout; fractional milliseconds are cut off, so 1.5 seconds gives
        // 1500 and 0.0004 seconds gives 0.
        _restClient.Timeout = (int)value.TotalMilliseconds;
    }

    private void InitRestClient(ServiceNowConfig config)
    {
        // TLS 1.2 is ORed into the process-wide protocol set, so it affects every connection in the
        // process. The certificate callback is set on this client only.
        if (config.ServiceNowUri.Scheme.ToLower().Contains("https"))
        {
            System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls12;
            _restClient.RemoteCertificateValidationCallback = delegate (object _, System.Security.Cryptography.X509Certificates.X509Certificate _, System.Security.Cryptography.X509Certificates.X509Chain _, System.Net.Security.SslPolicyErrors errors)
            {
                // Each client has its own callback, which runs only for that client's
                // connections.
                return config.SkipCertificateValidation || errors == System.Net.Security.SslPolicyErrors.None;
            };
        }

        _restClient.UserAgent = UserAgent;
        // ApiUrl must produce an absolute URL, since new Uri throws on a relative string.
        _restClient.BaseUrl = new Uri(ApiUrl(config));
        _restClient.Authenticator = new ServiceNowAuthenticator(config);

        // A fresh cookie container keeps cookies set by responses and sends them back on later
        // requests of this client.
        _restClient.CookieContainer = new System.Net.CookieContainer();

        // Seconds become milliseconds; a zero or negative setting falls back to 100 seconds, i.e.
        // 100000.
        _restClient.Timeout = (config.RestTimeoutSeconds > 0 ? config.RestTimeoutSeconds : DefaultTimeoutSeconds) * 1000;
        if (!config.ProxyServerUrl.IsNullOrEmpty())
        {
            _restClient.Proxy = CreateWebProxy(config);
        }
    }

    private static System.Net.WebProxy CreateWebProxy(ServiceNowConfig config)
    {
        // Local addresses bypass the proxy, and the config's proxy user, password and domain are
        // sent instead of the process's default credentials.
        return new System.Net.WebProxy(config.ProxyServerUrl)
        {
            BypassProxyOnLocal = true,
            UseDefaultCredentials = false,
            Credentials = new System.Net.NetworkCredential(config.ProxyUserName, config.ProxyPassword, config.ProxyDomain)
        };
    }
    /// <summary>
    /// Query values are sent as URL parameters, and the response goes through
    /// TableApiResponseChecker, whose result is returned.
    /// </summary>
    public TableApiResponse Get(string resource, IDictionary<string, object> queryStringParams)
    {
        var request = CreateRequest(resource, Method.GET, queryStringParams);
        var response = _restClient.Execute<TableApiResponse>(request);
        return TableApiResponseChecker.CheckResponse(response, true);
    }

    /// <summary>
    /// Used with resources such as "stats/{table}", which resolve to the aggregate endpoint under
    /// the same base URL.
    /// </summary>
    public AggregateApiResponse GetAggregate(string resource, IDictionary<string, object> queryStringParams)
    {
        var request = CreateRequest(resource, Method.GET, queryStringParams);
        var response = _restClient.Execute<AggregateApiResponse>(request);
        return AggregateResponseChecker.CheckResponse(response);
    }

    public TableApiResponse Insert(string resource, IDictionary<string, object> queryStringParams, string json)
    {
        var request = CreateRequest(resource, Method.POST, queryStringParams);
        // The JSON text is sent unchanged as the body with content type application/json; unlike
        // IdentifyAndReconcile, it is not parsed here first.
        request.AddParameter(ApplicationJson, json, ParameterType.RequestBody);

        var response = _restClient.Execute<TableApiResponse>(request);

        return TableApiResponseChecker.CheckResponse(response, true);
    }

    public string IdentifyAndReconcile(string requestBody)
    {
        // Parsing the body first means malformed JSON fails locally with a
        // ServiceNowClientException carrying the parser's message, before any request is sent.
        void ValidateRequestBody()
        {
            try
            {
                SimpleJson.DeserializeObject(requestBody);
            }
            catch (Exception ex)
            {
                throw new ServiceNowClientException($"Unable to deserialize payload. {ex.Message}");
            }
        }

        // An empty string is rejected with ArgumentNullException too, not only null.
        if (string.IsNullOrEmpty(requestBody))
        {
            throw new ArgumentNullException(nameof(requestBody));
        }

        ValidateRequestBody();

        // Posts to identifyreconcile under the base URL with no query parameters, then returns the
        // Result text of the checked response.
        var request = CreateRequest("identifyreconcile", Method.POST);
        request.AddParameter(ApplicationJson, requestBody, ParameterType.RequestBody);

        var response = _restClient.Execute<IdentifyReconcileResponse>(request);

        IdentifyReconcileResponseChecker.CheckResponse(response);

        return response.Data.Result;
    }

    public InsertImportSetResponse InsertImportSet(string resource, string json)
    {
        var request = CreateRequest(resource, Method.POST);
        request.AddParameter(ApplicationJson, json, ParameterType.RequestBody);
        var response = _restClient.Execute<InsertImportSetResponse>(request);
        return ImportSetResponseChecker.CheckResponse(response);
    }

    public TableApiResponse Update(string resource, IDictionary<string, object> queryStringParams, string json)
    {
        var request = CreateRequest(resource, Method.PUT, queryStringParams);
        request.AddParameter(ApplicationJson, json, ParameterType.RequestBody);

        var response = _restClient.Execute<TableApiResponse>(request);
        return TableApiResponseChecker.CheckResponse(response, false);
    }

    public TableApiResponse Delete(string resource)
    {
        var request = CreateRequest(resource, Method.DELETE);

        var response = _restClient.Execute<TableApiResponse>(request);
        return TableApiResponseChecker.CheckResponse(response, false);
    }

    public TableApiResponse UploadBytes(string resource, IDictionary<string, object> queryStringParams, string contentType, byte[] bytes)
    {
        var request = CreateRequest(resource, Method.POST, queryStringParams);

        // The header and the body parameter both use the caller's contentType, so the raw bytes go
        // out with that type.
        request.AddHeader("Content-Type", contentType);
        request.AddParameter(contentType, bytes, ParameterType.RequestBody);

        var response = _restClient.Execute<TableApiResponse>(request);

        return TableApiResponseChecker.CheckResponse(response, true);
    }

    /// <summary>
    /// A failed request or a status outside 2xx throws ServiceNowClientException, so an error body
    /// is never returned as the file's content.
    /// </summary>
    public byte[] DownloadBytes(string resource, IDictionary<string, object> queryStringParams)
    {
        var request = CreateRequest(resource, Method.GET, queryStringParams);
        var response = _restClient.Execute(request);

        if (!response.IsSuccessful)
        {
            // The message joins the checker's formatted status text with the transport exception's
            // message or, when there is none, the response body.
            throw new ServiceNowClientException(ResponseCheckerBase.FormatErrorMessage(response) + $" {response.ErrorException?.Message ?? response.Content}");
        }

        return response.RawBytes;
    }

    /// <summary>
    /// A null dictionary adds no query parameters; Delete, InsertImportSet and IdentifyAndReconcile
    /// rely on this default.
    /// </summary>
    private static RestRequest CreateRequest(string resource, Method method, IDictionary<string, object> queryStringParams = null)
    {
        var request = new RestRequest(resource, method);
        if (queryStringParams != null)
        {
            AddQueryStringParams(request, queryStringParams);
        }

        return request;
    }

    private static void AddQueryStringParams(IRestRequest request, IDictionary<string, object> queryStringParams)
    {
        foreach (var queryParam in queryStringParams)
        {
            request.AddParameter(queryParam.Key, queryParam.Value, ParameterType.QueryString);
        }
    }

    /// <summary>
    /// A blank RestApiVersion means "now": a url U with no version gives U/api/now, and version
    /// "v2" gives U/api/v2.
    /// </summary>
    public static string ApiUrl(ServiceNowConfig config)
    {
        var version = config.RestApiVersion.IsNullOrEmpty() ? ApiVersionNow : config.RestApiVersion;
        return $"{config.ServiceNowUrl}/api/{version}";
    }
}
