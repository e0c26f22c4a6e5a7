namespace Evmeto.Atlassian.Jira.Core
{
    /// <summary>
    /// Configuration for connecting to Atlassian JIRA
    /// </summary>
    [System.Serializable]
    public sealed class JiraConfiguration
    {
        /// <summary>
        /// URL to a company's Jira instance
        /// </summary>
        public string WebServiceUrl { get; set; }

        /// <summary>
        /// User name for connecting to Jira. This is required for connecting to Jira Cloud.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// User password for connecting to Jira. On Jira Cloud, this is an API key, not the user's password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Proxy URL
        /// </summary>
        public string ProxyUrl { get; set; }

        /// <summary>
        /// Proxy domain
        /// </summary>
        public string ProxyDomain { get; set; }

        /// <summary>
        /// Proxy username
        /// </summary>
        public string ProxyUserName { get; set; }

        /// <summary>
        /// Proxy password
        /// </summary>
        public string ProxyPassword { get; set; }
    }
}
