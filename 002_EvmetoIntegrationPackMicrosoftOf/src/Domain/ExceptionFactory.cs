/*
 * Centralises creation of the domain's error exceptions, formatting each message in the invariant
 * culture so the text is identical on every machine. Input, configuration, target, mailbox and
 * filter validation problems become InvalidActivityException, and an unknown command becomes
 * ArgumentException. The remaining cases use RunbookException. The callers shown,
 * ActivityCommandBase and CommandFactory, put the result in a throw statement.
 */
using System;
using System.Globalization;
using Evmeto.Common.Integration.Exception;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// Parameters go straight to string.Format, so a format with more placeholders than
        /// arguments raises a FormatException.
        /// </summary>
        private static string FormatMessage(string format, params object[] parameters)
        {
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception MissingConfigurationPropertyException(string propertyName)
        {
            return new InvalidActivityException(FormatMessage("Configuration property '{0}' must be specified.", propertyName));
        }

        public static Exception MissingRequiredInputException(string commandName, string inputName)
        {
            // Example: ("Exchange: Add Distribution Group", "Name") gives "Command 'Exchange: Add
            // Distribution Group' requires 'Name' to be specified."
            return new InvalidActivityException(FormatMessage("Command '{0}' requires '{1}' to be specified.", commandName, inputName));
        }

        public static Exception MissingRequiredInputException(string inputName)
        {
            // This overload omits the command name from the message.
            return new InvalidActivityException(FormatMessage("'{0}' must be specified.", inputName));
        }

        public static Exception PasswordFieldsMustMatch(string pw1, string pw2)
        {
            return new InvalidActivityException(FormatMessage("Password fields '{0}' and '{1}' must match.", pw1, pw2));
        }

        public static Exception CredentialException(string propName1, string propName2)
        {
            return new InvalidActivityException(FormatMessage("Both {0} and {1} must be provided.", propName1, propName2));
        }

        public static Exception CommandNotSupportedException(string commandName)
        {
            // Raised by CommandFactory.CreateCommand with the combined "Category: Name" key.
            return new ArgumentException(FormatMessage("Command '{0}' is not supported.", commandName));
        }

        public static Exception InvalidTargetException(string target, string cmdName)
        {
            return new InvalidActivityException(FormatMessage("Invalid target '{0}' for activity '{1}'.", target, cmdName));
        }

        public static Exception UnsupportedRelationException(Relation relation)
        {
            // string.Format writes the Relation value by its enum name.
            return new InvalidActivityException(FormatMessage("Filter relation '{0}' is not supported.", relation));
        }

        public static Exception InvalidFilterPropertyNameException(string name)
        {
            return new InvalidActivityException(FormatMessage("Invalid filter property name '{0}'", name));
        }

        public static Exception InvalidMailboxIdSpecified(string mailboxId)
        {
            return new InvalidActivityException(FormatMessage("Mailbox with identifier '{0}' not found.", mailboxId));
        }

        public static Exception FiltersIncompatibleWith(string nameStartsWith)
        {
            // nameStartsWith is the name of the conflicting input and is quoted in the message.
            return new RunbookException(FormatMessage("'{0}' property should not be used in conjunction with Filter tab filters.", nameStartsWith));
        }

        public static Exception ConfigurationValueTooSmallException(string propertyName, int minValue)
        {
            // From here on, each method throws its RunbookException itself, so a call never
            // returns normally.
            throw new RunbookException(FormatMessage("Minimum allowed value for configuration property '{0}' is {1}.", propertyName, minValue));
        }

        public static Exception InputsIncompatible(string input1, string input2)
        {
            throw new RunbookException(FormatMessage("Inputs '{0}' and '{1}' are incompatible and they should not be used in conjunction with each other.", input1, input2));
        }

        public static Exception InvalidProperty(string name)
        {
            throw new RunbookException(FormatMessage("Invalid property specified: {0}.", name));
        }

        public static Exception FilterRelationNotSupported(Relation relation)
        {
            throw new RunbookException(FormatMessage("Filter relation not supported: {0}.", relation.ToString()));
        }
        
        public static Exception NoFiltersDefined()
        {
            // The format has no placeholders, so no arguments are passed.
            throw new RunbookException(FormatMessage("At least one filter must be defined."));
        }

        public static Exception InvalidEnvTypeSpecified(object envType)
        {
            throw new RunbookException(FormatMessage("Invalid environment type specified: {0}.", envType));
        }

        public static Exception InvalidTimeZoneSpecified(string tzDescription)
        {
            throw new RunbookException(FormatMessage("Invalid time zone specified: {0}.", tzDescription));
        }

        public static Exception RoleAssignmentNotFound(string name)
        {
            throw new RunbookException(FormatMessage("Role assignment not foud for {0}.", name));
        }
    }
}
