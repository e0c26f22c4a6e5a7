using System.Net;

namespace Evmeto.Atlassian.Jira.Core.Internal
{
    /// <summary>
    /// Base of the service clients: makes sure TLS 1.2 is on before the first call of any client.
    /// </summary>
    public abstract class HttpClientBase
    {
        static HttpClientBase()
        {
            // OR-ing adds TLS 1.2 without removing protocols already enabled.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }
    }
}
