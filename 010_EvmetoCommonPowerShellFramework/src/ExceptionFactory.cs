/*
 * Central place that builds the exceptions raised by the PowerShell framework, so messages share
 * one wording and culture. Gateway failures during invoke, runspace opening and command execution
 * become PsGatewayException, carrying the original exception or the command's result. Validation
 * failures, such as a bad authentication mechanism, filter property, filter relation or missing
 * required parameter, become PowerShellFrameworkException. An unsupported command yields
 * ArgumentException. Methods return the exception rather than throw it, so callers write throw
 * ExceptionFactory.X(...).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management.Automation;
using System.Text;
using Evmeto.Common.Integration;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// InvariantCulture keeps message formatting identical whatever the thread's culture.
        /// </summary>
        private static string FormatMessage(string format, params object[] parameters)
        {
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception PowerShellInvokeEx(string commandInfo, Exception ex)
        {
            return new PsGatewayException(
                FormatMessage("PowerShell invoke error when executing command: {0}. Inner exception: {1}.",
                    commandInfo, ex.Message),
                ex);
        }

        public static Exception PowerShellInvokeEx(string commandInfo, RemoteException ex)
        {
            // Without an ErrorRecord there is no FullyQualifiedErrorId to report. The cast to
            // Exception selects the general overload instead of calling this one again.
            if (ex.ErrorRecord == null)
            {
                return PowerShellInvokeEx(commandInfo, (Exception) ex);
            }

            return new PsGatewayException(
                FormatMessage(
                    "PowerShell invoke error when executing command: {0}. Inner exception: {1}. FullyQualifiedErrorId: {2}",
                    commandInfo, ex.Message, ex.ErrorRecord.FullyQualifiedErrorId), ex);
        }

        public static Exception PowerShellOpenRemoteRunspaceEx(string connectionInfo, Exception innerEx)
        {
            return new PsGatewayException(
                FormatMessage("Error opening remote PowerShell runspace.  Connection parameters: {0}. Inner exception: {1}.", connectionInfo,innerEx.Message), innerEx);
        }

        public static Exception PowerShellOpenLocalRunspaceEx(Exception innerEx)
        {
            return new PsGatewayException(
                FormatMessage("Error opening local PowerShell runspace.  Inner exception: {0}.", innerEx.Message), innerEx);
        }

        /// <summary>
        /// Writes one line per ErrorRecord, including its exception, inner exception and
        /// FullyQualifiedErrorId. string.Format renders a null inner exception as empty text, and
        /// an empty errors collection gives an empty message. The result collection is handed to
        /// the exception instead of an inner exception.
        /// </summary>
        public static Exception PowerShellCommandEx(string commandText, ICollection<ErrorRecord> errors,
            ICollection<PSObject> result)
        {
            var message = new StringBuilder();
            foreach (var error in errors)
            {
                message.AppendLine(FormatMessage(
                        "Error(s) executing PowerShell command: {0}.  Inner exception: {1}.  Command info: {2}. FullyQualifiedErrorId: {3}",
                        error.Exception, error.Exception.InnerException, commandText, error.FullyQualifiedErrorId));
            }

            return new PsGatewayException(message.ToString(), result);
        }

        public static Exception InvalidAuthenticationMechanismEx(string authMech)
        {
            return new PowerShellFrameworkException(FormatMessage("Invalid authentiction mechanism specified: {0}.", authMech));
        }

        public static Exception CommandNotSupportedException(string commandName)
        {
            return new ArgumentException(FormatMessage("Command {0} is not supported.", commandName));
        }

        public static Exception InvalidFilterPropertyName(string name)
        {
            return new PowerShellFrameworkException(FormatMessage("Invalid filter property name '{0}'", name));
        }

        public static Exception UnsupportedRelationException(Relation relation)
        {
            return new PowerShellFrameworkException(FormatMessage("Filter relation '{0}' is not supported.", relation));
        }

        public static Exception RequiredParameterNotSpecified(string name)
        {
            return new PowerShellFrameworkException(FormatMessage("'{0}' must be specified.", name));
        }
    }
}
