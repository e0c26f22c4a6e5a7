/*
 * Plain settable holder for a proxy's URL, user name, password and domain; nothing here validates
 * them.
 */
namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public class ProxyServerConfig
    {
        public string ServerUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
    }
}
