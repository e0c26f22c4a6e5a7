using System;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using EnsureThat;
using Flurl;
using Flurl.Http;

namespace Evmeto.HaloItsm.Core
{
    /// <summary>
    /// The client id and secret of an API application registered with the service desk.
    /// </summary>
    [Serializable]
    public sealed class ClientCredentials
    {
        public ClientCredentials(string clientId, string clientSecret)
        {
            // Blank or whitespace-only credentials are rejected when the object is built, not when
            // the token is first requested.
            ClientId = Ensure.String.IsNotEmptyOrWhiteSpace(clientId, nameof(clientId));
            ClientSecret = Ensure.String.IsNotEmptyOrWhiteSpace(clientSecret, nameof(clientSecret));
        }

        public string ClientId { get; }

        public string ClientSecret { get; }
    }

    /// <summary>
    /// OAuth2 client credentials grant: posts the credentials to {authorizationUrl}/token and keeps
    /// the access token until shortly before it expires.
    /// </summary>
    public sealed class ClientCredentialAuthenticator : IAuthenticator
    {
        private readonly Url _tokenUrl;
        private readonly ClientCredentials _credentials;
        private string _accessToken;
        private DateTime _expiresAt;

        public ClientCredentialAuthenticator(string authorizationUrl, ClientCredentials credentials)
        {
            // The token URL is fixed once here as {authorizationUrl}/token.
            _tokenUrl = new Url(Ensure.String.IsNotEmptyOrWhiteSpace(authorizationUrl, nameof(authorizationUrl))).AppendPathSegment("token");
            _credentials = Ensure.Any.IsNotNull(credentials, nameof(credentials));
        }

        public string ClientId => _credentials.ClientId;

        public async Task<string> GenerateAccessToken()
        {
            // A null token means none has been fetched yet, so the first call always posts.
            if (_accessToken != null && DateTime.UtcNow < _expiresAt)
            {
                return _accessToken;
            }

            TokenResponse response;
            try
            {
                // The stored Url is cloned for each request, so the request never alters
                // _tokenUrl.
                response = await _tokenUrl.Clone()
                    .PostUrlEncodedAsync(new
                    {
                        grant_type = "client_credentials",
                        client_id = _credentials.ClientId,
                        client_secret = _credentials.ClientSecret,
                        scope = "all",
                    })
                    .ReceiveJson<TokenResponse>()
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                var error = await Internal.ExceptionFactory.GetErrorResponse(e).ConfigureAwait(false);
                // The message names the client id and the server's error text, but never the
                // secret.
                throw new HaloRequestException($"Failed to authenticate client {ClientId}. {error}");
            }

            _accessToken = response.AccessToken;
            // The token counts as expired 60 seconds early. With expires_in 3600 it is reused for
            // 3540 seconds. With expires_in of 60 or less, the next call fetches a new one.
            _expiresAt = DateTime.UtcNow.AddSeconds(Math.Max(0, response.ExpiresIn - 60));

            return _accessToken;
        }

        private sealed class TokenResponse
        {
            [JsonPropertyName("access_token")]
            public string AccessToken { get; set; }

            [JsonPropertyName("expires_in")]
            public int ExpiresIn { get; set; }
        }
    }
}
