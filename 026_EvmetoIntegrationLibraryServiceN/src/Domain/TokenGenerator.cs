/*
 * Obtains an OAuth refresh token from a ServiceNow instance using the resource-owner password
 * grant. The constructor captures the endpoint, the client credentials and the user credentials.
 * Generate posts them as a form request, checks for HTTP 200 and reads refresh_token from the JSON
 * reply. Proxy and Timeout can be changed between construction and the call to Generate.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Newtonsoft.Json;
using RestSharp;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public sealed class TokenGenerator
    {
        /// <summary>
        /// Create instance of TokenGenerator.
        /// </summary>
        public TokenGenerator(Uri authorizationUrl, string clientId, string clientSecret, NetworkCredential credential)
        {
            AuthorizationUrl = authorizationUrl;
            // The endpoint itself is not checked here; the three credential arguments throw
            // ArgumentNullException when null.
            ClientId = clientId ?? throw new ArgumentNullException("clientId");
            ClientSecret = clientSecret ?? throw new ArgumentNullException("clientSecret");
            Credential = credential ?? throw new ArgumentNullException("credential");
            // Default of 100 seconds, converted to whole milliseconds for RestClient in Generate.
            Timeout = TimeSpan.FromSeconds(100);
        }

        /// <summary>
        /// Gets Authorization URL.
        /// </summary>
        public Uri AuthorizationUrl { get; }

        /// <summary>
        /// Gets client id.
        /// </summary>
        public string ClientId { get; }

        /// <summary>
        /// Gets client secret.
        /// </summary>
        public string ClientSecret { get; }

        /// <summary>
        /// Gets credentials to acquire authentication token
        /// </summary>
        public NetworkCredential Credential { get; }

        /// <summary>
        /// Gets or sets Web Proxy.
        /// </summary>
        public IWebProxy Proxy { get; set; }

        /// <summary>
        /// Gets or sets timeout .
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Generate a new refresh_token.
        /// </summary>
        public string Generate()
        {
            // ORing adds TLS 1.2 to the process-wide allowed protocols without removing those
            // already enabled.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            // Create the REST client
            var restClient = new RestClient(AuthorizationUrl) { Timeout = (int)Timeout.TotalMilliseconds };

            if (Proxy != null)
            {
                restClient.Proxy = Proxy;
            }

            var request = new RestRequest(Method.POST);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("client_id", ClientId);
            request.AddParameter("client_secret", ClientSecret);
            request.AddParameter("username", Credential.UserName);
            request.AddParameter("password", Credential.Password);
            // The password grant exchanges the user's name and password, together with the client
            // id and secret, for tokens.
            request.AddParameter("grant_type", "password");

            var response = restClient.Execute(request);
            // Any status other than 200 fails, reporting the transport error if there was one and
            // otherwise the HTTP status text.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new ServiceNowClientException("Failed to generate refresh token. " + (response.ErrorMessage ?? response.StatusDescription ?? string.Empty));
            }

            // Json.NET reads JSON integers into a Dictionary<string, object> as long, which the
            // expires_in check below relies on.
            var jsonResponse = JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Content);

            object value;
            if (!jsonResponse.TryGetValue("refresh_token", out value) || !(value is string refreshToken))
            {
                throw new ServiceNowClientException("Access token missing from response");
            }

            // expires_in is only required to be present and integral; its value is not used.
            if (!jsonResponse.TryGetValue("expires_in", out value) || !(value is long))
            {
                throw new ServiceNowClientException("Expiration missing from response.");
            }

            return refreshToken;
        }
    }
}
