/*
 * Holds the settings RestClient reads: the service base URL, the user name and password for Basic
 * authentication, and an optional proxy with its own login.
 */
namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Service
{
    public class JiraConfiguration
    {
        public string WebServiceUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ProxyUrl { get; set; }
        public string ProxyDomain { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyPassword { get; set; }
    }
}
