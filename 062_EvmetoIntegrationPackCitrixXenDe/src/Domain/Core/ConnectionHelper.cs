/*
 * Builds the WinRM endpoint URI from connection settings: the scheme from UseSsl, then the server,
 * an optional port and the application path.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public static class ConnectionHelper
    {
        /// <summary>
        /// With UseSsl true, port 5986 and application app, the text is https, the server, :5986
        /// and /app. A null or empty port leaves out the colon and port. Text that is not a valid
        /// URI makes the Uri constructor throw UriFormatException.
        /// </summary>
        public static Uri MakeUri(PsConnectionInfo connectionInfo)
        {
            // http://server:port/resource

            return new Uri(
                string.Format(CultureInfo.InvariantCulture, "{0}://{1}{2}/{3}",
                    connectionInfo.UseSsl ? "https" : "http",
                    connectionInfo.WinRmServerName,
                    string.IsNullOrEmpty(connectionInfo.WinRmServerPort)
                        ? ""
                        : ":" + connectionInfo.WinRmServerPort,
                    connectionInfo.Application));
        }
    }
}
