/*
 * Runs PowerShell commands in a runspace on a remote server over WSMan, using a server name, a
 * port and an application name. OpenRunspace opens the remote runspace, loads the snap-in named by
 * SnapinName in it, and with SSL on adds TLS 1.2 to the remote session's allowed security
 * protocols. Log entries and the open-failure message describe the connection by
 * ConnectionInfoStr.
 */
using System;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public class RemoteGateway : PsGatewayBase
    {
        public RemoteGateway(IActivityLogger logger) : base(logger)
        {
        }

        /// <summary>
        /// The snap-in and protocol steps run through ExecuteScript, so they need the runspace
        /// opened first.
        /// </summary>
        public override void OpenRunspace()
        {
            OpenRemoteRunspace();
            AddXenDesktopPsSnapin();
            SetSecurityProtocol();
        }

        private void AddXenDesktopPsSnapin()
        {
            string commandText = string.Format(CultureInfo.InvariantCulture, "Add-PSSnapIn -Name {0}", SnapinName);
            ExecuteScript(commandText);
        }

        private void SetSecurityProtocol()
        {
            if (!ConnectionInfo.UseSsl)
            {
                return;
            }

            // The bitwise or with Tls12 adds that protocol to the ones already enabled in the
            // remote session and removes none.
            string setSecurityProtocolScript = @"[Net.ServicePointManager]::SecurityProtocol = [Net.ServicePointManager]::SecurityProtocol -bor [Net.SecurityProtocolType]::Tls12";
            ExecuteScript(setSecurityProtocolScript);
        }

        public void OpenRemoteRunspace()
        {
            // int.Parse and MakePsCredentials run outside the try block, so a non-numeric port
            // throws FormatException rather than PsGatewayException.
            var wsManConnectionInfo =
                CreateRemoteConnection(
                    ConnectionInfo.UseSsl,
                    ConnectionInfo.WinRmServerName,
                    int.Parse(ConnectionInfo.WinRmServerPort),
                    ConnectionInfo.Application,
                    PowerShellSchema,
                    MakePsCredentials(),
                    ConnectionInfo.AuthenticationMechanism);

            // The certificate-check settings are copied only when SSL is on; otherwise they are
            // ignored.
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
                throw ExceptionFactory.PowerShellOpenRemoteRunspaceException(ConnectionInfoStr, ex);
            }
        }

        private static WSManConnectionInfo CreateRemoteConnection(bool useSsl, string computerName, int port, string appName, string shellUri, PSCredential credential, AuthenticationMechanism authMech)
        {
            var wsManConnectionInfo = new WSManConnectionInfo(useSsl, computerName, port, appName, shellUri, credential) {
                AuthenticationMechanism = authMech
            };
            return wsManConnectionInfo;
        }

        private void LogInfoBeforeRunspaceOpen()
        {
            Logger.LogInfo("Trying to open a remote runspace with parameters: {0}.", ConnectionInfoStr);
        }

        private void LogInfoAfterRunspaceOpen()
        {
            Logger.LogInfo("Successfully opened a remote runspace with parameters {0}.", ConnectionInfoStr);
        }

        /// <summary>
        /// Lists the server, port, SSL flag, application and shell URI, and no credentials.
        /// </summary>
        private string ConnectionInfoStr
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "ComputerName: {0}, WinRmServerPort: {1}, UseSsl: {2}, Application: {3}, ShellUri: {4}",
                    ConnectionInfo.WinRmServerName, ConnectionInfo.WinRmServerPort, ConnectionInfo.UseSsl, ConnectionInfo.Application, PowerShellSchema);
            }
        }
    }
}
