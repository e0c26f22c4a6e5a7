/*
 * Builds the exceptions thrown across the integration pack, each with a message formatted in the
 * invariant culture by FormatMessage. Input, configuration and lookup failures become
 * InvalidActivityException, an unsupported command becomes ArgumentException, and PowerShell
 * invoke, runspace and command failures become PsGatewayException. The "not found" helpers for
 * groups, private desktops, machines, catalogs and hypervisor connections share one private
 * template, so their messages all name the object type, UID and name. None of the methods throw;
 * callers throw the returned instance.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;
using static System.Globalization.CultureInfo;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// The property name is inserted into the message as given, with no check of its own.
        /// </summary>
        public static Exception MissingConfigurationPropertyException(string propertyName)
        {
            return new InvalidActivityException(FormatMessage("The configuration for this activity must specify a valid {0}.", propertyName));
        }

        public static Exception MissingRequiredPropertyException(string commandName, string propertyName)
        {
            return new InvalidActivityException(FormatMessage("Command '{0}' requires property {1} to be specified.", commandName, propertyName));
        }

        public static Exception MissingOneRequiredPropertyException(string commandName, string property1Name, string property2Name)
        {
            return new InvalidActivityException(FormatMessage("Command '{0}' requires either property {1} or property {2} to be specified.", commandName, property1Name, property2Name));
        }

        /// <summary>
        /// The alternative names are joined with ", ", so names A, B and C read "A, B, C"; with no
        /// names the list part of the message is empty.
        /// </summary>
        public static Exception MissingOneOfTheFollowingRequiredProperties(string commandName, params string[] names)
        {
            return new InvalidActivityException(FormatMessage("Command '{0}' requires one of the following properties to be specified. {1} ", commandName, string.Join(", ", names)));
        }

        /// <summary>
        /// Only builds the message; no comparison of the two passwords happens here.
        /// </summary>
        public static Exception PasswordMismatchException(string propName1, string propName2)
        {
            return new InvalidActivityException(FormatMessage("Both paswords {0} and {1} must be specified and must be the same.", propName1, propName2));
        }

        public static Exception CredentialException(string propName1, string propName2)
        {
            return new InvalidActivityException(FormatMessage("Both {0} and {1} must be provided.", propName1, propName2));
        }

        /// <summary>
        /// Returns ArgumentException, not InvalidActivityException, so a handler that catches only
        /// InvalidActivityException does not catch this one.
        /// </summary>
        public static Exception CommandNotSupportedException(string commandName)
        {
            return new ArgumentException(FormatMessage("Command {0} is not supported.", commandName));
        }

        /// <summary>
        /// Puts all error records of one failed command into a single exception, and keeps the
        /// command's output in PsGatewayException.Result for callers.
        /// </summary>
        public static Exception PowerShellCommandException(string commandText, ICollection<ErrorRecord> errors, ICollection<PSObject> result)
        {
            StringBuilder sb = new StringBuilder();

            // Each error record adds its own line, so two records give a two-line message that
            // repeats the command text on each line.
            foreach (var error in errors)
            {
                // string.Format writes a null InnerException as an empty string, so a record
                // without an inner exception still formats.
                sb.AppendLine(FormatMessage("Error(s) executing PowerShell command: {0}.  Inner exception: {1}.  Command info: {2}.", error.Exception, error.Exception.InnerException, commandText));
            }

            return new PsGatewayException(sb.ToString(), result);
        }

        /// <summary>
        /// The inner exception's Message is copied into the text, and the exception itself is kept
        /// as InnerException.
        /// </summary>
        public static Exception PowerShellInvokeException(string commandInfo, Exception innerEx)
        {
            return new PsGatewayException(FormatMessage("PowerShell invoke error: {0} for command: {1}", innerEx.Message, commandInfo), innerEx);
        }

        public static Exception PowerShellOpenLocalRunspaceException(Exception innerEx)
        {
            return new PsGatewayException(FormatMessage("Error opening local PowerShell runspace: {0}.", innerEx.Message), innerEx);
        }

        public static Exception PowerShellOpenRemoteRunspaceException(string endpoint, Exception innerEx)
        {
            return new PsGatewayException(FormatMessage("Error opening remote PowerShell runspace to {0}: {1}", endpoint, innerEx.Message), innerEx);
        }

        public static Exception InvalidTargetException(string target, string cmdName)
        {
            return new InvalidActivityException(FormatMessage("Invalid target '{0}' for activity '{1}'.", target, cmdName));
        }

        public static Exception UnableToResolveUserName(string userName, Exception innerEx)
        {
            return new InvalidActivityException(FormatMessage("Unable to resolve user name {0}", userName), innerEx);
        }

        /// <summary>
        /// The group, private desktop, machine, catalog and hypervisor helpers all delegate to
        /// ObjectNotFoundException with a fixed type label.
        /// </summary>
        public static Exception GroupNotFoundException(string groupUid, string groupName)
        {
            return ObjectNotFoundException("Group", groupUid, groupName);
        }

        public static Exception UserNotFoundException(string userName)
        {
            return new InvalidActivityException(FormatMessage("User '{0}' not found", userName));
        }

        public static Exception PrivateDesktopNotFound(string privateDesktopUid, string privateDesktopName)
        {
            return ObjectNotFoundException("Private Desktop", privateDesktopUid, privateDesktopName);
        }

        public static Exception MachineNotFoundException(string machineUid, string machineName)
        {
            return ObjectNotFoundException("Machine", machineUid, machineName);
        }

        /// <summary>
        /// Takes the group UID as an int, unlike the string UIDs of the other lookups.
        /// </summary>
        public static Exception GroupEntitlementPolicyRulesNotFound(int groupUid)
        {
            return new InvalidActivityException(FormatMessage("Group entitlement policy rules not found for group '{0}'", groupUid));
        }

        public static Exception CatalogNotFoundException(string catalogUid, string catalogName)
        {
            return ObjectNotFoundException("Catalog", catalogUid, catalogName);
        }

        public static Exception HypervisorConnectionNotFoundException(string hypervisorConnUid, string hypervisorConnName)
        {
            return ObjectNotFoundException("Hypervisor Connection", hypervisorConnUid, hypervisorConnName);
        }

        /// <summary>
        /// UID "42" and name "VM1" for type "Machine" give "Machine not found for UID '42', Name
        /// 'VM1'".
        /// </summary>
        private static Exception ObjectNotFoundException(string objType, string objUid, string objName)
        {
            return new InvalidActivityException(FormatMessage("{0} not found for UID '{1}', Name '{2}'", objType, objUid, objName));
        }

        public static Exception UnsupportedRelationException(Relation relation)
        {
            return new InvalidActivityException(FormatMessage("Filter relation '{0}' is not supported.", relation));
        }

        public static Exception InvalidFilterPropertyName(string name)
        {
            return new InvalidActivityException(FormatMessage("Invalid filter property name '{0}'", name));
        }

        public static Exception InvalidMachinePowerActionCommandName(string name)
        {
            return new InvalidActivityException(FormatMessage("Invalid machine power action command name '{0}'", name));
        }

        /// <summary>
        /// Uses InvariantCulture, so numbers and other culture-sensitive arguments format the same
        /// way whatever the thread culture is.
        /// </summary>
        private static string FormatMessage(string format, params object[] parameters)
        {
            return string.Format(InvariantCulture, format, parameters);
        }
    }
}
