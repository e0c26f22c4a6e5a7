namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    /// <summary>
    /// Connection settings of one Salesforce org: the instance URL and the connected app's client
    /// credentials. SessionManager keeps one access token per server, client id and secret.
    /// </summary>
    public class SalesforceServiceConfig
    {
        public string ServerUrl { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        /// <summary>
        /// A token older than this is not reused, and the next request logs in again.
        /// </summary>
        public int SessionTimeoutMinutes { get; set; } = 15;
    }
}
