/*
 * Builds the exceptions the connector reports to users, each carrying a ready-made message.
 * Discovery problems become DiscoveryException, bad field input InvalidInputException, missing
 * connection properties ConnectionException and a missing filter InvalidCommandException. The
 * not-found and issue-type messages end with a shared hint about the URL and credentials, and the
 * Empty* helpers reuse one message pattern for required parameters.
 */
using System;
using System.Linq;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Atlassian.Jira.Exceptions;

namespace Evmeto.Atlassian.Jira.Internal
{
    public class ExceptionFactory
    {
        /// <summary>
        /// Appended after a space to the four not-found messages, so each also points the user at
        /// the connection settings.
        /// </summary>
        private const string CheckConnectionWarning =
            "This can occur when an invalid URL or invalid credentials are used. Please check your connection settings.";

        public static Exception CommandActivityNotFoundException(string name)
        {
            return new DiscoveryException("The activity '" + name + "' is not a valid activity.");
        }

        public static Exception NoProjectsFoundException()
        {
            throw new DiscoveryException("No projects were found. " + CheckConnectionWarning);
        }

        public static Exception NoIssueFieldsFoundException()
        {
            throw new DiscoveryException("No issue fields were found. " + CheckConnectionWarning);
        }

        public static Exception NoIssueTypesFoundException()
        {
            throw new DiscoveryException("No issue types were found. " + CheckConnectionWarning);
        }

        public static Exception IssueTypeNotFoundException(string issueTypeName)
        {
            return new DiscoveryException($"The issue type '{issueTypeName}' was not found. " + CheckConnectionWarning);
        }

        public static Exception InvalidInputException(InputFieldMetadata fieldInfo, object value, Exception cause)
        {
            // The cause's message is folded into the text, so the conversion error stays visible
            // even though only the message string is passed to the new exception.
            var message = string.Format("The value '{0}' is not a valid input for the '{1}' field. {2}", value,
                fieldInfo.Name, cause.Message);
            return new InvalidInputException(message);
        }

        public static Exception InvalidAllowedValueException(InputFieldMetadata fieldInfo, object value)
        {
            // Each allowed value is shown by its Value, falling back to its Name when Value is
            // null or empty, and all of them are joined with ", ".
            var allowedValues = fieldInfo.AllowedValues.Select(x => string.IsNullOrEmpty(x.Value) ? x.Name : x.Value);

            var message = string.Format("The value '{0}' is not a valid input for the '{1}' field. Allowed values are {2}",
                value, fieldInfo.Name, string.Join(", ", allowedValues));
            return new InvalidInputException(message);
        }

        public static Exception InvalidConnectionException(string property)
        {
            return new ConnectionException("You must provide a value for the '" + property + "' property.");
        }

        public static Exception NoFilterException()
        {
            return new InvalidCommandException("You must specify at list one filter");
        }

        public static DiscoveryException EmptyConnectionFieldException(string name)
        {
            return new DiscoveryException("Design error. You must provide a value for the configuration field '" + name + "'");
        }

        public static DiscoveryException EmptyParameterException(string name)
        {
            return new DiscoveryException("You must provide a value for the required parameter '" + name + "'");
        }

        public static DiscoveryException EmptyProjectException()
        {
            // Delegates to EmptyParameterException so that project and issue type share its
            // wording, with "Project" and "Issue Type" as the parameter names.
            return EmptyParameterException("Project");
        }

        public static DiscoveryException EmptyIssueTypeException()
        {
            return EmptyParameterException("Issue Type");
        }
    }
}
