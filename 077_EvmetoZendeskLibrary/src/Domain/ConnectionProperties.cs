/*
 * Settings for reaching the service: a subdomain, a username and token, and a proxy server address
 * with its own credentials.
 */
namespace Evmeto.Zendesk.Library.Domain
{
    public class ConnectionProperties
    {
        public string SubDomain { get; set; }
        public string Username { get; set; }
        public string Token { get; set; }
        public string ProxyServerUrl { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyDomain { get; set; }
    }
}
