/*
 * Obtains an OAuth access token through the client credentials grant, reusing a token cached per
 * config in the SessionManager singleton when one is available. On a cache miss it POSTs the
 * client ID and secret as form parameters to the token endpoint under the configured server URL.
 * It checks the response in several stages, then wraps the token with its issue time and caches
 * it. Any failure surfaces as SalesforceServiceException carrying the server's error text or, when
 * the body is not valid JSON, the raw content.
 */
using System;
using System.Net;
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using RestSharp;
using RestSharp.Serialization.Json;

namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    public class SalesforceLoginService
    {
        // Documentation
        // https://developer.salesforce.com/docs/atlas.en-us.api_rest.meta/api_rest/dome_general_info.htm

        // access token
        // https://developer.salesforce.com/docs/atlas.en-us.api_rest.meta/api_rest/intro_understanding_oauth_endpoints.htm

        // client_credentials
        // https://help.salesforce.com/s/articleView?id=release-notes.rn_security_client_credentials_flow.htm&release=202102&type=5

        private const string TokenEndpoint = "services/oauth2/token";
        private const string LoginRequestError = "Login request error";

        public ILogger Logger { get; set; }
        public SalesforceLoginService(SalesforceServiceConfig config, ILogger logger)
        {
            Config = config;
            Logger = logger;
        }

        public SalesforceServiceConfig Config { get; }

        /// <summary>
        /// Execute a login request and retrieve an access token 
        /// </summary>
        /// <returns></returns>
        public AccessToken GetAccessToken()
        {
            SessionManager sessionManager = SessionManager.Instance;
            // A cached token for this config is returned while it is younger than the session
            // timeout, so no login request is made.
            var existingToken = sessionManager.GetAccessToken(Config);

            if (existingToken != null)
            {
                return existingToken;
            }
            // This throws on any login failure, so nothing is cached unless a token was received.
            var loginResponse = ExecuteLoginRequest();
            // IssuedAt is taken as milliseconds since the Unix epoch and converted by AccessToken
            // to a UTC DateTime.
            var newAccessToken = new AccessToken(loginResponse.AccessToken, loginResponse.IssuedAt);
            sessionManager.SetAccessToken(Config, newAccessToken);
            
            return newAccessToken;
        }

        #region Implementation

        /// <summary>
        /// Filled by RestSharp's JSON deserialization of the token response; a success sets the
        /// token fields and a failure sets the error fields.
        /// </summary>
        private class LoginResponse
        {
            // Retrieved by login request
            public string AccessToken { get; set; }
            public ulong IssuedAt { get; set; }

            // If an error occurs
            // // {"error":"unsupported_grant_type","error_description":"client identifier invalid"}
            public string Error { get; set; }
            public string ErrorDescription { get; set; }
        }

        private LoginResponse ExecuteLoginRequest()
        {
            // new Uri(base, relative) replaces the last path segment of ServerUrl unless it ends
            // with a slash, so a server URL that has a path needs the trailing slash to keep it.
            var client = new RestClient(LoginUri);
            client.CookieContainer = new CookieContainer();
            
            Logger.LogInfo("Executing login request for Client ID [" + Config.ClientId + "] ...");
            var response = client.Execute<LoginResponse>(LoginRequestClientCredentials);
            Logger.LogInfo("Login request successful. Checking response ...");
            Check(response);
            Logger.LogInfo("Check response successful.");
            return response.Data;
        }

        /// <summary>
        /// e.g. https://host/services/oauth2/token
        /// </summary>
        private Uri LoginUri => new Uri(new Uri(Config.ServerUrl), TokenEndpoint);

        /// <summary>
        /// body: grant_type=client_credentials&amp;client_id=id&amp;client_secret=secret
        /// </summary>
        private RestRequest LoginRequestClientCredentials
        {
            get
            {
                // The request times out after 60000 ms, one minute; GetOrPost parameters on a POST
                // go into the form-encoded body.
                var request = new RestRequest(Method.POST) { Timeout = 60000 };
                request.AddParameter("grant_type", "client_credentials", ParameterType.GetOrPost);
                request.AddParameter("client_id", Config.ClientId, ParameterType.GetOrPost);
                // this parameter is required only for confidential consumers.
                request.AddParameter("client_secret", Config.ClientSecret, ParameterType.GetOrPost);
                return request;
            }
        }

        /// <summary>
        /// Checks run from transport failures to content: null response, request or deserialization
        /// exception, missing data, an error field from the server, then a missing token; the first
        /// match throws.
        /// </summary>
        private static void Check(IRestResponse<LoginResponse> response)
        {
            if (response == null)
            {
                throw new SalesforceServiceException(LoginRequestError);
            }

            if (response.ErrorException != null)
            {
                // Raw content is appended only when it fails to parse as JSON; readable error
                // bodies are reported through the Error fields further down instead.
                if (IsDeserializeError(response))
                {
                    throw new SalesforceServiceException("Login request error: " + response.ErrorMessage + " Content: " + response.Content);
                }

                throw new SalesforceServiceException("Login request error: " + response.ErrorMessage);
            }

            if (response.Data == null)
            {
                if (IsDeserializeError(response))
                {
                    throw new SalesforceServiceException("Login request error: " + response.Content);
                }

                throw new SalesforceServiceException(LoginRequestError);
            }

            // E.g. an error "unsupported_grant_type" with description X gives "Login request
            // error: unsupported_grant_type - X.".
            if (!response.Data.Error.IsNullOrEmpty())
            {
                var message = "Login request error: " + response.Data.Error;
                if (!response.Data.ErrorDescription.IsNullOrEmpty()) message = message + " - " + response.Data.ErrorDescription + ".";
                throw new SalesforceServiceException(message);
            }

            if (response.Data.AccessToken.IsNullOrEmpty())
            {
                var message = LoginRequestError;
                if (IsDeserializeError(response)) message = message + " " + response.Content;

                throw new SalesforceServiceException(message);
            }
        }

        // Rest Sharp version mismatch. Serializer is now a separate object.
        private static bool IsDeserializeError(IRestResponse response)
        {
            // Re-parses the content on its own: true means the body is not valid JSON for
            // LoginResponse, and false means it parsed, even if its fields are empty.
            try
            {
                new JsonDeserializer().Deserialize<LoginResponse>(response);
                return false;
            }
            catch(Exception)
            {
                return true;
            }
        }

        #endregion
    }
    public class AccessToken
    {
        public AccessToken(string tokenValue, ulong issuedAt)
        {
            Value = tokenValue;
            IssuedAt = FromUnixTime(issuedAt);
        }

        /// <summary>
        /// E.g. 1500 gives the Unix epoch plus 1.5 seconds, in UTC.
        /// </summary>
        public static DateTime FromUnixTime(ulong milliseconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Add(TimeSpan.FromMilliseconds(milliseconds));
        }

        public string Value { get; private set; }
        public DateTime IssuedAt { get; private set; }
    }
}
