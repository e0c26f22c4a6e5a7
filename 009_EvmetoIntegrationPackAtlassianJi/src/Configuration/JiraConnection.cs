using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Configuration
{
    /// <summary>
    /// The Jira connection every activity runs with: the REST API address (such as https://site/rest/api/2),
    /// user and password or API token, an optional proxy, and the field file of the "(Custom)" activities.
    /// </summary>
    [ActivityData("Atlassian Jira")]
    public class JiraConnection
    {
        [ActivityInput("Server URL"), ActivityOutput("Server URL", "The URL of the Jira REST API.")]
        public string ServerUrl { get; set; }

        [ActivityInput("User Name"), ActivityOutput("User Name", "The user name used to connect to Jira.")]
        public string UserName { get; set; }

        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get; set; }

        [ActivityInput("Proxy Address"), ActivityOutput("Proxy Address", "The address of the proxy server used to access Jira.")]
        public string ProxyServer { get; set; }

        [ActivityInput("Proxy User Name"), ActivityOutput("Proxy User Name", "The user name to submit to the proxy server for authentication.")]
        public string ProxyUserName { get; set; }

        [ActivityInput("Proxy Password", PasswordProtected = true)]
        public string ProxyPassword { get; set; }

        [ActivityInput("Proxy Domain"), ActivityOutput("Proxy Domain", "The domain to submit to the proxy server for authentication.")]
        public string ProxyDomain { get; set; }

        [ActivityInput("Custom Configuration File"), ActivityOutput("Custom Configuration File", "The JSON file of fields for the (Custom) activities.")]
        public string CustomConfigFile { get; set; }
    }
}
