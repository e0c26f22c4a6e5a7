/*
 * Opens a remote PowerShell runspace from a single endpoint URI built from ConnectionInfo, unlike
 * RemoteGateway, which passes the server name, port and application separately. It loads no
 * snap-in; when SSL is on it copies the certificate-check settings, and an open failure is
 * reported with the endpoint URI.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public class RemoteUriGateway : PsGatewayBase
    {
        public RemoteUriGateway(IActivityLogger logger) : base(logger)
        {
        }

        /// <summary>
        /// RemoteEndpointUri is built again on each access, here and in the log and error calls
        /// below.
        /// </summary>
        public override void OpenRunspace()
        {
            var wsManConnectionInfo =
                CreateRemoteConnection(
                    RemoteEndpointUri,
                    PowerShellSchema,
                    MakePsCredentials(),
                    ConnectionInfo.AuthenticationMechanism);

            // The skip settings are applied only when UseSsl is set.
            if (ConnectionInfo.UseSsl)
            {
                wsManConnectionInfo.SkipCACheck = ConnectionInfo.SkipCaCheck;
                wsManConnectionInfo.SkipCNCheck = ConnectionInfo.SkipCnCheck;
                wsManConnectionInfo.SkipRevocationCheck = ConnectionInfo.SkipRevocationCheck;
            }
            try
            {
                Runspace = RunspaceFactory.CreateRunspace(wsManConnectionInfo);
                LogInfoBeforeRunspaceOpen();
                Runspace.Open();
                LogInfoAfterRunspaceOpen();
            }
            catch (Exception ex)
            {
                // The failure message names the endpoint URI, and the original exception is kept
                // as InnerException.
                throw ExceptionFactory.PowerShellOpenRemoteRunspaceException(RemoteEndpointUri.ToString(), ex);
            }
        }

        public static WSManConnectionInfo CreateRemoteConnection(Uri address, string shellUri, PSCredential credential, AuthenticationMechanism authMech)
        {
            var wsManConnectionInfo = new WSManConnectionInfo(address, shellUri, credential) {
                AuthenticationMechanism = authMech
            };
            return wsManConnectionInfo;
        }

        private void LogInfoBeforeRunspaceOpen()
        {
            Logger.LogInfo("Trying to open a remote runspace to {0}.", RemoteEndpointUri);
        }

        private void LogInfoAfterRunspaceOpen()
        {
            Logger.LogInfo("Successfully opened a remote runspace to {0}.", RemoteEndpointUri);
        }
    }
}
