/*
 * Builds the exceptions that report invalid configuration, inputs, commands, filters and
 * Salesforce object lookups, each with a fixed English message. Every method returns the exception
 * instead of throwing it, so a caller writes throw ExceptionFactory.X(...). Messages with
 * placeholders go through one formatting helper, so their arguments are rendered with the
 * invariant culture.
 */
using System;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using System.Globalization;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// The invariant culture makes a value such as minValue print the same on any server
        /// locale. The format strings passed in may contain only valid placeholders such as {0}, or
        /// string.Format throws FormatException; braces inside the parameters are inserted as they
        /// are.
        /// </summary>
        private static string FormatMessage(string format, params object[] parameters)
        {
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception MissingConfigurationPropertyException(string propertyName)
        {
            return new RunbookException(FormatMessage("Configuration property '{0}' must be specified.", propertyName));
        }

        /// <summary>
        /// Of the two overloads, this one names the command in the message, while the one below
        /// leaves it out. For example, ("Create", "Object Type") gives "Command 'Create' requires
        /// 'Object Type' to be specified."
        /// </summary>
        public static Exception MissingRequiredInputException(string commandName, string inputName)
        {
            return new RunbookException(FormatMessage("Command '{0}' requires '{1}' to be specified.", commandName, inputName));
        }

        public static Exception MissingRequiredInputException(string inputName)
        {
            return new RunbookException(FormatMessage("'{0}' must be specified.", inputName));
        }

        public static Exception InvalidCommand(string cmdName)
        {
            return new RunbookException(FormatMessage("Invalid command '{0}' specified.", cmdName));
        }

        public static Exception PasswordFieldsMustMatch(string pw1, string pw2)
        {
            return new RunbookException(FormatMessage("Password fields '{0}' and '{1}' must match.", pw1, pw2));
        }

        /// <summary>
        /// Returns ArgumentException rather than RunbookException, so a handler that catches only
        /// RunbookException will not catch this one.
        /// </summary>
        public static Exception CommandNotSupportedException(string commandName)
        {
            return new ArgumentException(FormatMessage("Command '{0}' is not supported.", commandName));
        }

        public static Exception InvalidFilterPropertyNameException(string name)
        {
            return new RunbookException(FormatMessage("Invalid filter property name '{0}'", name));
        }

        /// <summary>
        /// Takes a long minimum, while ConfigurationValueTooSmallException below takes an int. For
        /// example, ("Max Records", 1) yields "Minimum allowed value for property 'Max Records' is
        /// 1."
        /// </summary>
        public static Exception ValueTooSmallException(string propertyName, long minValue)
        {
            return new RunbookException(FormatMessage("Minimum allowed value for property '{0}' is {1}.", propertyName, minValue));
        }

        public static Exception FiltersIncompatibleWith(string nameStartsWith)
        {
            return new RunbookException(FormatMessage("'{0}' property should not be used in conjunction with Filter tab filters.", nameStartsWith));
        }

        public static Exception ConfigurationValueTooSmallException(string propertyName, int minValue)
        {
            return new RunbookException(FormatMessage("Minimum allowed value for configuration property '{0}' is {1}.", propertyName, minValue));
        }

        public static Exception InputsIncompatible(string input1, string input2)
        {
            return new RunbookException(FormatMessage("Inputs '{0}' and '{1}' are incompatible and they should not be used in conjunction with each other.", input1, input2));
        }

        public static Exception InvalidProperty(string name)
        {
            return new RunbookException(FormatMessage("Invalid property specified: {0}.", name));
        }

        /// <summary>
        /// From here down, messages are built without FormatMessage, as fixed text or by plain
        /// string concatenation.
        /// </summary>
        public static Exception NoFiltersDefined()
        {
            return new RunbookException("At least one filter must be defined.");
        }

        public static Exception InvalidObjectType(string objectType)
        {
            return new RunbookException("Invalid object type specified $" + objectType);
        }

        public static Exception MonitorNewOrUpdatedNotSpecified()
        {
            return new RunbookException("You must specify to monitor for new or updated records.");
        }

        public static Exception NoTimeFieldForRecord()
        {
            return new RunbookException("Cannot find time field for record.");
        }

        public static Exception ObjectToMonitorNotSpecified()
        {
            return new RunbookException("Object to monitor not specified.");
        }

        /// <summary>
        /// Reads field.Label to build the message, so the field argument must not be null.
        /// </summary>
        public static Exception ExpectedRefPicklistNotFound(FieldInfo field)
        {
            return new RunbookException("Expected reference field picklist not found for field '" + field.Label + "'.");
        }
    }
}
