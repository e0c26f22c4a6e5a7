/*
 * Opens a local runspace and imports into it the commands of a remote PowerShell session, so
 * running them locally proxies them to the remote computer. OpenRunspace runs the steps in order:
 * open the runspace, build SSL session options when needed, create the remote session, load
 * snap-ins there, then import its commands. Each cmdlet call goes through the inherited Execute.
 * The resulting session object is kept so Dispose can close it with Remove-PSSession before base
 * disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Evmeto.Common.Integration.Activity.Log;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// Imports a remote PowerShell runspace as a proxy to the remote computer.
    /// </summary>
    public class ImportedSessionGateway : PsGatewayBase
    {
        /// <summary>
        /// Set only after the snap-ins load and the import succeeds; if an earlier step throws, it
        /// stays null and Dispose issues no Remove-PSSession.
        /// </summary>
        private IPsObject _importedSession;

        public ImportedSessionGateway(PsConnectionInfo connInfo, IActivityLogger logger)
            : base(connInfo, logger)
        {
        }

        public override void OpenRunspace(ICollection<string> snapIns, ICollection<string> modules)
        {
            OpenLocalRunspace();
            ImportRemoteSession(snapIns, modules);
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
                // Any failure creating or opening the runspace surfaces as the factory's
                // exception, with the original exception passed in.
                throw ExceptionFactory.PowerShellOpenLocalRunspaceEx(ex);
            }
        }

        private void ImportRemoteSession(ICollection<string> snapIns, ICollection<string> modules)
        {
            var sessionOptions = CreatePsSessionOptions();
            var session        = CreateRemoteSession(sessionOptions);
            // Snap-ins are added in the remote session before the import, so their commands are
            // among those imported.
            AddSnapins(session, snapIns);
            ImportRemoteSession(session, modules);
            _importedSession = session;
        }

        private IPsObject CreatePsSessionOptions()
        {
            // Without SSL no options object is built, and New-PSSession gets no SessionOption
            // parameter.
            if (!ConnectionInfo.UseSsl)
                return null;

            var request = PsRequest.Create("New-PSSessionOption")
                                   .WithParameter("SkipCaCheck",         ConnectionInfo.SkipCaCheck)
                                   .WithParameter("SkipCnCheck",         ConnectionInfo.SkipCnCheck)
                                   .WithParameter("SkipRevocationCheck", ConnectionInfo.SkipRevocationCheck);
            var runResult = Execute(request);
            // First throws InvalidOperationException if the cmdlet returned no objects.
            return runResult.PsObjects.First();
        }

        private IPsObject CreateRemoteSession(IPsObject sessionOptions)
        {
            var request = PsRequest.Create("New-PSSession")
                .WithParameter("ConfigurationName", "Microsoft.PowerShell")                            // for WSMAN use.
                .WithParameter("ComputerName",      ConnectionInfo.ComputerName)                       // for WSMAN use.
                .WithParameter("Port",              ConnectionInfo.Port)                               // for WSMAN use.
                .WithParameter("ApplicationName",   ConnectionInfo.AppName)                            // for WSMAN use.
                .WithParameter("Credential",        ConnectionInfo.Credential)                         // for WSMAN use.
                .WithParameter("Authentication",    ConnectionInfo.AuthenticationMechanism);           // for WSMAN use.

            // UseSSL is added only when true, rather than being passed as false.
            if (ConnectionInfo.UseSsl)
                request.AddParameter("UseSSL", true);                                                  // for WSMAN use.

            if (sessionOptions != null)
                request.AddParameter("SessionOption", sessionOptions);

            var runResult = Execute(request);
            return runResult.PsObjects.First();
        }

        private void ImportRemoteSession(IPsObject session, ICollection<string> modules)
        {
            // AllowClobber lets imported proxy commands take names that already exist in the local
            // runspace.
            var request = PsRequest.Create("Import-PSSession")
                                   .WithParameter("Session", session)
                                   .WithParameter("AllowClobber",  true);

            // With no module names, no Module filter is passed and the import is not restricted to
            // particular modules.
            if (modules != null && modules.Count > 0)
                request.AddParameter("Module", modules);

            Execute(request);
        }

        private void AddSnapins(IPsObject session, ICollection<string> snapIns)
        {
            if (snapIns == null || snapIns.Count == 0)
                return;

            var script = MakeAddSnapinsScript(snapIns);

            var request = PsRequest.Create("Invoke-Command")
                                   .WithParameter("Session", session)
                                   .WithParameter("ScriptBlock", ScriptBlock.Create(script));

            Execute(request);
        }

        private void RemoveSession(IPsObject session)
        {
            var request = PsRequest.Create("Remove-PSSession")
                                   .WithParameter("Session", session);
            Execute(request);
        }


        #region IDisposable
        /// <summary>
        /// Cleanup runs only when disposing is true; the finalizer path neither removes the remote
        /// session nor calls base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_importedSession != null)
                    RemoveSession(_importedSession);

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Calls Dispose(false), which does nothing in this class.
        /// </summary>
        ~ImportedSessionGateway()
        {
            Dispose(false);
        }
        #endregion
    }
}
