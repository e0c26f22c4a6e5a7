/*
 * Runs PowerShell commands locally through cmdlets imported from a remote session. OpenRunspace
 * first opens a local runspace, then in that runspace creates a remote session with New-PSSession,
 * loads the snap-in inside it with Invoke-Command, and imports the snap-in's commands with
 * Import-PSSession. Later Execute calls run in the local runspace against the imported commands.
 * The remote session object is kept so Dispose can remove it with Remove-PSSession before the base
 * class disposes the runspace.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public class ImportedSessionGateway : PsGatewayBase
    {
        /// <summary>
        /// Holds the remote session after a full import; Dispose removes it when it is not null.
        /// </summary>
        private PSObject _importedSession;

        public ImportedSessionGateway(IActivityLogger logger) : base(logger)
        {
        }

        /// <summary>
        /// The session is removed before base.Dispose because RemoveSession runs through Execute,
        /// which still needs the open runspace that the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_importedSession != null)
                {
                    RemoveSession(_importedSession);
                }

                base.Dispose(disposing);
            }
        }

        ~ImportedSessionGateway()
        {
            Dispose(false);
        }

        /// <summary>
        /// The local runspace must come first, because every session cmdlet below runs inside it.
        /// </summary>
        public override void OpenRunspace()
        {
            OpenLocalRunspace();
            ImportRemoteSession(SnapinName);
        }

        private void OpenLocalRunspace()
        {
            try
            {
                Runspace = RunspaceFactory.CreateRunspace();
                Logger.LogInfo("Trying to open a local runspace.");
                Runspace.Open();
                Logger.LogInfo("Successfully opened a local runspace.");
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.PowerShellOpenLocalRunspaceException(ex);
            }
        }

        private void ImportRemoteSession(string snapinName)
        {
            // The options are null when SSL is off, and CreateRemoteSession then leaves out the
            // SessionOption parameter.
            PSObject sessionOptions = CreatePsSessionOptions();
            PSObject session = CreateRemoteSession(sessionOptions);
            AddXenDesktopPsSnapin(session, snapinName);
            ImportRemoteSession(session, snapinName);
            // Stored only after every earlier step has succeeded.
            _importedSession = session;
        }

        /// <summary>
        /// The three certificate-check settings are passed as the values of the New-PSSessionOption
        /// switches.
        /// </summary>
        private PSObject CreatePsSessionOptions()
        {
            if (!ConnectionInfo.UseSsl)
            {
                return null;
            }

            PsRequest request = new PsRequest("New-PSSessionOption");
            request.AddParameter("SkipCaCheck", ConnectionInfo.SkipCaCheck);
            request.AddParameter("SkipCnCheck", ConnectionInfo.SkipCnCheck);
            request.AddParameter("SkipRevocationCheck", ConnectionInfo.SkipRevocationCheck);
            // First() throws InvalidOperationException if the command writes no output.
            return Execute(request).Result.First();
        }

        private PSObject CreateRemoteSession(PSObject sessionOptions)
        {
            PsRequest remoteSessionRequest = new PsRequest("New-PSSession");
            remoteSessionRequest.AddParameter("ConfigurationName", "Microsoft.PowerShell");
            // The endpoint URI is built from ConnectionInfo on each access of RemoteEndpointUri.
            remoteSessionRequest.AddParameter("ConnectionUri", RemoteEndpointUri);
            remoteSessionRequest.AddParameter("Credential", MakePsCredentials());
            remoteSessionRequest.AddParameter("Authentication", ConnectionInfo.AuthenticationMechanism);
            if (sessionOptions != null) remoteSessionRequest.AddParameter("SessionOption", sessionOptions);
            return Execute(remoteSessionRequest).Result.First();
        }

        private void ImportRemoteSession(PSObject session, string moduleName)
        {
            PsRequest sessionRequest = new PsRequest("Import-PSSession");
            sessionRequest.AddParameter("Session", session);
            // AllowClobber lets imported commands be created even when commands with the same
            // names already exist in the local runspace.
            sessionRequest.AddParameter("AllowClobber", true);
            // Imports only the commands of the module or snap-in named here, which
            // AddXenDesktopPsSnapin has already loaded in the remote session.
            sessionRequest.AddParameter("Module", moduleName);
            Execute(sessionRequest);
        }

        private void AddXenDesktopPsSnapin(PSObject session, string snapinName)
        {
            // The snap-in is added inside the remote session through Invoke-Command with a script
            // block, not in the local runspace.
            string commandText = string.Format(CultureInfo.InvariantCulture, "Add-PSSnapin {0}", snapinName);
            PsRequest addSnapin = new PsRequest("Invoke-Command");
            addSnapin.AddParameter("Session", session);
            addSnapin.AddParameter("ScriptBlock", ScriptBlock.Create(commandText));
            Execute(addSnapin);
        }

        private void RemoveSession(PSObject session)
        {
            PsRequest request = new PsRequest("Remove-PSSession");
            request.AddParameter("Session", session);
            Execute(request);
        }
    }
}
