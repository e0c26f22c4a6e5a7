using System;
using System.Net;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    public class Utils
    {
        /// <summary>
        /// Adds TLS 1.2 to the protocols already enabled for the whole process, removing none. The
        /// check matches "https" anywhere in the URL, not only the scheme.
        /// </summary>
        public static void ConfigureSecurityProtocol(ServiceConfiguration config)
        {
            if (config.BaseServerUrl.ToLower().Contains("https"))
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
        }
    }
}
