/*
 * Builds, without throwing, the exceptions this code raises for bad configuration, bad inputs,
 * failed lookups and PowerShell failures. Callers write throw ExceptionFactory.X(...), which keeps
 * the throw visible at the call site. Every method except CommandNotSupportedException returns an
 * InvalidActivityException; that one returns ArgumentException. Messages go through FormatMessage,
 * so text is built with the invariant culture whatever the machine's settings.
 */
using System;
using System.Globalization;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// Placeholders must match the arguments: a format that refers to {2} but gets only two
        /// parameters throws FormatException when the message is built.
        /// </summary>
        private static string FormatMessage(string format, params object [] parameters)
        {
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception MissingConfigurationPropertyException(string propertyName)
        {
            return new InvalidActivityException(FormatMessage("The configuration for this activity must specify a valid {0}.", propertyName));
        }

        /// <summary>
        /// ActivityCommand.ValidateRequiredInput passes its command Name here; for example "SCCM:
        /// Get Device" and "Name" give "Command 'SCCM: Get Device' requires 'Name' to be
        /// specified."
        /// </summary>
        public static Exception MissingRequiredInputException(string commandName, string inputName)
        {
            return new InvalidActivityException(FormatMessage("Command '{0}' requires '{1}' to be specified.", commandName, inputName));
        }

        /// <summary>
        /// Variant for checks that have no command name to report.
        /// </summary>
        public static Exception MissingRequiredInputException(string inputName)
        {
            return new InvalidActivityException(FormatMessage("'{0}' must be specified.", inputName));
        }

        public static Exception PasswordMismatchException(string propName1, string propName2)
        {
            return new InvalidActivityException(FormatMessage("Both paswords {0} and {1} must be specified and must be the same.", propName1, propName2));
        }

        public static Exception CredentialException(string propName1, string propName2)
        {
            return new InvalidActivityException(FormatMessage("Both {0} and {1} must be provided.", propName1, propName2));
        }

        public static Exception CommandNotSupportedException(string commandName)
        {
            // Returns ArgumentException rather than InvalidActivityException; CommandFactory
            // throws it with the combined "Category: Name" key when no handler matches.
            return new ArgumentException(FormatMessage("Command '{0}' is not supported.", commandName));
        }

        public static Exception InvalidTargetException(string target, string cmdName)
        {
            return new InvalidActivityException(FormatMessage("Invalid target '{0}' for activity '{1}'.", target, cmdName));
        }

        public static Exception UnsupportedRelationException(Relation relation)
        {
            // The enum value is formatted through its ToString, so a named value shows its name
            // and an unnamed one shows its number.
            return new InvalidActivityException(FormatMessage("Filter relation '{0}' is not supported.", relation));
        }

        public static Exception InvalidFilterPropertyNameException(string name)
        {
            return new InvalidActivityException(FormatMessage("Invalid filter property name '{0}'", name));
        }

        public static Exception InvalidSoftwareUpdateGroupException()
        {
            return new InvalidActivityException("Specified Software Update Group was not found.");
        }

        public static Exception CriteriaPropertyTypeNotSpecified(string displayName)
        {
            return new InvalidActivityException(FormatMessage("Criteria property type not specified for field '{0}'.", displayName));
        }

        public static Exception FailedToCreateSoftwareUpdateGroup(PsRequest psRequest)
        {
            // Embeds the request's ToString output, so the message shows whatever text PsRequest
            // produces for the failed call.
            return new InvalidActivityException(FormatMessage("Failed to create Software Update Group for request: {0}", psRequest.ToString()));
        }

        public static Exception ServiceNotFoundException(string serviceName)
        {
            // Delegates to the two-argument overload with no inner exception.
            return ServiceNotFoundException(serviceName, null);
        }

        public static Exception ServiceNotFoundException(string serviceName, System.Exception innerException)
        {
            // Keeps the underlying cause as InnerException when the caller has one.
            return new InvalidActivityException(FormatMessage("Service not found: '{0}'.", serviceName), innerException);
        }

        public static Exception VmNotFoundException(string vmName)
        {
            return new InvalidActivityException(FormatMessage("VM not found: '{0}'.", vmName));
        }

        public static Exception EndpointAclCreateException()
        {
            return new InvalidActivityException("Failed to create a new VM endpoint");
        }

        public static Exception InvalidAccountName(string accountName)
        {
            return new InvalidActivityException(FormatMessage("Error retrieving account information for account name: '{0}'.", accountName));
        }

        public static Exception PasswordFieldsMustMatch(string pw1, string pw2)
        {
            return new InvalidActivityException(FormatMessage("Password fields '{0}' and '{1}' must match.", pw1, pw2));
        }
    }
}
