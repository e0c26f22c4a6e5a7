namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService
{
    /// <summary>
    /// Holds the values for both sign-in modes. GetToken picks the mode by whether ClientSecret is
    /// empty.
    /// </summary>
    public class AdServiceConfiguration
    {
        /// <summary>
        /// Required for both flows. ActivityBase rejects a null or empty value before any service
        /// is built.
        /// </summary>
        public string TenantId { get; set; }

        // User credentials - The client application can then acquire an access token on behalf of the user who is signed in
        // This flow only works with delegation toke which AAD calls Work or school account, or Microsoft Account
        // https://docs.microsoft.com/en-us/azure/active-directory/develop/v2-oauth-ropc
        public string Username { get; set; }
        public string Password { get; set; }

        // App or service - https://docs.microsoft.com/en-us/graph/auth-v2-service
        public string ClientId { get; set; }
        /// <summary>
        /// When this is non-empty, it overrides Username and Password in token acquisition.
        /// </summary>
        public string ClientSecret { get; set; }
    }
}
