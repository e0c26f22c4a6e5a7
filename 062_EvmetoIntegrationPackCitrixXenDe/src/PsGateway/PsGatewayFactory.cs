/*
 * Creates a remote gateway ready for use. It fills a PsConnectionInfo with the given server, port,
 * credentials and SSL settings, fixes the application to "wsman" and the authentication to
 * CredSSP, and opens the runspace before returning.
 */
using System.Management.Automation.Runspaces;
using System.Net;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public static class PsGatewayFactory
    {
        public static IPsGateway CreateRemoteGateway(string server, string port, string userName, string password, bool useSsl, bool skipCaCheck, bool skipCnCheck, bool skipRevocationCheck, IActivityLogger logger)
        {
            PsConnectionInfo psConnectionInfo = new PsConnectionInfo
            {
                WinRmServerName = server,
                WinRmServerPort = port,
                Application = "wsman",
                Credentials = new NetworkCredential(userName, password),
                AuthenticationMechanism = AuthenticationMechanism.Credssp,
                UseSsl = useSsl,
                SkipCaCheck = skipCaCheck,
                SkipCnCheck = skipCnCheck,
                SkipRevocationCheck = skipRevocationCheck
            };


            // The snap-in name contains wildcards, so Add-PSSnapIn receives a pattern and not a
            // single snap-in name; OpenRunspace runs here, and any failure it throws reaches the
            // caller.
            RemoteGateway gateway = new RemoteGateway(logger) {ConnectionInfo = psConnectionInfo, SnapinName = "Citrix.*.Admin.*"};
            gateway.OpenRunspace();
            return gateway;
        }
    }
}
