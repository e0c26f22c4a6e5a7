/*
 * Shared base for the gateways that run PowerShell commands. A subclass's OpenRunspace sets the
 * protected Runspace, so ConnectionInfo and SnapinName must be set before it is called and
 * OpenRunspace must run before any Execute. Each Execute or ExecuteScript creates a new PowerShell
 * instance bound to that shared runspace, logs any warnings, throws PsGatewayException if any
 * error record was written, and otherwise returns the output with the warnings. Dispose disposes
 * the runspace once; later calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public abstract class PsGatewayBase : IPsGateway, IDisposable
    {
        /// <summary>
        /// Passed by the remote gateways as the shell URI of the WSMan connection.
        /// </summary>
        public const string PowerShellSchema = "http://schemas.microsoft.com/powershell/Microsoft.PowerShell";

        /// <summary>
        /// Makes repeated Dispose calls, including the one from the finalizer, do nothing.
        /// </summary>
        private bool _isDisposed;

          protected Runspace Runspace { get; set; }
        protected IActivityLogger Logger { get; set; }

        protected PsGatewayBase(IActivityLogger logger)
        {
            Logger = logger;
        }
        /// <summary>
        /// Read by the subclasses' OpenRunspace and by MakePsCredentials; it must be set before
        /// either runs.
        /// </summary>
        public PsConnectionInfo ConnectionInfo { get; set; }

        public string SnapinName { get; set; }

        public abstract void OpenRunspace();

        protected Uri RemoteEndpointUri => ConnectionHelper.MakeUri(ConnectionInfo);

        /// <summary>
        /// The request's parameter dictionary is passed to AddParameters unchanged, so names must
        /// match the cmdlet's parameter names.
        /// </summary>
        public PsResponse Execute(PsRequest request)
        {
            using (PowerShell powerShell = PowerShell.Create())
            {
                powerShell.AddCommand(request.PsCommand);
                powerShell.AddParameters(request.Parameters);
                powerShell.Runspace = Runspace;
                ICollection<PSObject> runResult = InvokePowerShell(powerShell, request.ToString());
                // Warnings are logged before errors are checked, so they still reach the log when
                // the same command also fails.
                CheckWarnings(request.ToString(), powerShell.Streams.Warning);
                CheckErrors(request.ToString(), powerShell.Streams.Error, runResult);
                return new PsResponse(runResult, powerShell.Streams.Warning);
            }
        }

        public PsResponse ExecuteScript(string script)
        {
            using (PowerShell powerShell = PowerShell.Create())
            {
                powerShell.AddScript(script);
                powerShell.Runspace = Runspace;
                // The fixed label "<script>" is used as the command info in logs and messages, so
                // the script text itself is not logged.
                ICollection<PSObject> runResult = InvokePowerShell(powerShell, "<script>");
                CheckWarnings("<script>", powerShell.Streams.Warning);
                CheckErrors("<script>", powerShell.Streams.Error, runResult);
                return new PsResponse(runResult, powerShell.Streams.Warning);
            }
        }

        /// <summary>
        /// Any exception from Invoke is wrapped in PsGatewayException carrying the command info;
        /// errors written to the error stream do not throw here and are handled by CheckErrors.
        /// </summary>
        private ICollection<PSObject> InvokePowerShell(PowerShell powerShell, string commandInfo)
        {
            try
            {
                Logger.LogInfo("Invoking PowerShell {0}.", commandInfo);
                var result = powerShell.Invoke();
                Logger.LogInfo("Finished invoking PowerShell.");
                return result;
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.PowerShellInvokeException(commandInfo, ex);
            }
        }

        /// <summary>
        /// Even one error record makes the whole call fail, and the output gathered so far travels
        /// in the exception's Result.
        /// </summary>
        private static void CheckErrors(string commandText, ICollection<ErrorRecord> errors, ICollection<PSObject> result)
        {
            if (errors.Count == 0)
            {
                return;
            }

            throw ExceptionFactory.PowerShellCommandException(commandText, errors, result);
        }

        /// <summary>
        /// Warnings never fail a call; all of them go into a single log entry, one line per
        /// warning.
        /// </summary>
        private void CheckWarnings(string commandText, ICollection<WarningRecord> warnings)
        {
            if (warnings.Count == 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();

            foreach (WarningRecord warning in warnings)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Warnign(s) executing PowerShell command: {0}. Command info: {1}", warning.Message, commandText));
            }

            Logger.LogInfo(sb.ToString());
        }

        /// <summary>
        /// Requires ConnectionInfo and its Credentials to be set.
        /// </summary>
        protected PSCredential MakePsCredentials()
        {
            return CredentialHelper.Create(ConnectionInfo.Credentials.UserName, ConnectionInfo.Credentials.Password);
        }


        #region Dispose

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // The runspace is disposed only on the Dispose path; from the finalizer it is left
            // alone, but the object is still marked disposed.
            if (disposing && Runspace != null)
            {
                Runspace.Dispose();
                Runspace = null;
            }

            _isDisposed = true;
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~PsGatewayBase()
        {
            Dispose(false);
        }

        #endregion
    }
}
