/*
 * Obtains an OAuth 2.0 access token from the tenant's v2.0 token endpoint. One overload uses a
 * username and password with the password grant and delegated directory scopes. The other uses an
 * application secret with the client credentials grant and the Graph .default scope. Both public
 * overloads only assemble the form fields and hand them to the private GetToken, which posts them
 * form-urlencoded and returns just the access_token string, ready for the GraphService
 * constructor.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph
{
    public class TokenService
    {
        /// <summary>
        /// The sign-in authority, or the one the AZURE_AD_LOGIN_URL environment variable names.
        /// </summary>
        private static string LoginUrl => System.Environment.GetEnvironmentVariable("AZURE_AD_LOGIN_URL") ?? "https://login.microsoftonline.com";

        public static string GetToken(string tenantId, string applicationId, string userName, string password)
        {
            var postParameters = new Dictionary<string, string>
                                   {
                                       { "client_id", applicationId },
                                       { "scope", "openid Directory.ReadWrite.All User.ReadWrite.All Directory.AccessAsUser.All" },
                                       { "username", userName },
                                       { "password", password },
                                       { "grant_type", "password" },
                                   };

            return GetToken(tenantId, postParameters);
        }

        public static string GetToken(string tenantId, string applicationId, string clientSecret)
        {
            var postParameters = new Dictionary<string, string>
                                   {
                                       { "client_id", applicationId },
                                       { "scope", "https://graph.microsoft.com/.default" },
                                       { "client_secret", clientSecret },
                                       { "grant_type", "client_credentials" }
                                   };

            return GetToken(tenantId, postParameters);
        }

        /// <summary>
        /// Posts to {LoginUrl}/{tenantId}/oauth2/v2.0/token with a new HttpClient on each call, and
        /// sets the process-wide protocol to TLS 1.2 first.
        /// </summary>
        private static string GetToken(string tenantId, Dictionary<string, string> parameters)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var httpClient = new HttpClient();

            var postContent = new FormUrlEncodedContent(parameters);

            // Result waits synchronously on both the post and the body read, so the calling thread
            // blocks until the token endpoint answers.
            var response = httpClient.PostAsync($"{LoginUrl}/{tenantId}/oauth2/v2.0/token",
                                     postContent)
                                 .Result.Content.ReadAsStringAsync().Result;

            // Any reply without an access_token field yields null here rather than an exception.
            return JsonConvert.DeserializeObject<TokenResponse>(response).AccessToken;
        }
    }
}
