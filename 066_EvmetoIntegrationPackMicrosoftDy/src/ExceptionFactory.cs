/*
 * Builds, but does not throw, the exceptions the pack raises, so callers write throw
 * ExceptionFactory.Name(...) and each message is worded in one place. Most return
 * RunbookException; the attachment, config file and logical name errors return
 * DynamicsDomainException, and CommandNotSupportedException returns an ArgumentException, so a
 * catch for one of these types does not see the others. Messages with parameters go through
 * FormatMessage; the others are fixed text or plain concatenation.
 */
using Evmeto.Common.Integration.Exception;
using System;
using System.Globalization;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// Uses the invariant culture, so numbers in messages read the same whatever the server's
        /// locale; only the format string is parsed, so braces inside an argument such as a
        /// property name pass through as text.
        /// </summary>
        private static string FormatMessage(string format, params object[] parameters)
        {
            return String.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception MissingConfigurationPropertyException(string propertyName)
        {
            return new RunbookException(
                FormatMessage("Configuration property '{0}' must be specified.", propertyName));
        }

        /// <summary>
        /// For commandName "Create Record" and inputName "Entity Type" the message is "Command
        /// 'Create Record' requires 'Entity Type' to be specified."
        /// </summary>
        public static Exception MissingRequiredInputException(string commandName, string inputName)
        {
            return new RunbookException(
                FormatMessage("Command '{0}' requires '{1}' to be specified.",
                    commandName,
                    inputName
                )
            );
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
        /// Unlike its neighbours this returns System.ArgumentException, not RunbookException.
        /// </summary>
        public static Exception CommandNotSupportedException(string commandName)
        {
            return new System.ArgumentException(
                FormatMessage("Command '{0}' is not supported.", commandName));
        }

        public static Exception InvalidFilterPropertyNameException(string name)
        {
            return new RunbookException(
                FormatMessage("Invalid filter property name '{0}'", name));
        }

        /// <summary>
        /// minValue is a long here but an int in ConfigurationValueTooSmallException; "Record
        /// Limit" and 1 give "Minimum allowed value for property 'Record Limit' is 1."
        /// </summary>
        public static Exception ValueTooSmallException(string propertyName, long minValue)
        {
            return new RunbookException(
                FormatMessage("Minimum allowed value for property '{0}' is {1}.", propertyName, minValue));
        }

        public static Exception FiltersIncompatibleWith(string nameStartsWith)
        {
            return new RunbookException(
                FormatMessage("'{0}' property should not be used in conjunction with Filter tab filters.",
                    nameStartsWith)
            );
        }

        public static Exception ConfigurationValueTooSmallException(string propertyName, int minValue)
        {
            return new RunbookException(
                FormatMessage("Minimum allowed value for configuration property '{0}' is {1}.", propertyName, minValue));
        }

        public static Exception InputsIncompatible(string input1, string input2)
        {
            return new RunbookException(
                FormatMessage(
                    "Inputs '{0}' and '{1}' are incompatible and they should not be used in conjunction with each other.",
                    input1, input2));
        }

        public static Exception InvalidProperty(string name)
        {
            return new RunbookException(
                FormatMessage("Invalid property specified: {0}.", name));
        }

        /// <summary>
        /// From here on, messages are fixed text or built by concatenation, so no format
        /// placeholders apply.
        /// </summary>
        public static Exception NoFiltersDefined()
        {
            return new RunbookException("At least one filter must be defined.");
        }

        public static Exception InvalidEntityType(string entityType)
        {
            return new RunbookException("Invalid entity type specified $" + entityType);
        }

        public static Exception MonitorNewOrUpdatedNotSpecified()
        {
            return new RunbookException("You must specify to monitor for new or updated records.");
        }

        public static Exception NoTimestampAttrForEntity(string name)
        {
            return new RunbookException("Cannot find timestamp attribute for entity " + name + ".");
        }

        public static Exception EntityToMonitorNotSpecified()
        {
            return new RunbookException("Entity to monitor not specified.");
        }

        public static Exception InvalidMimeType(string filePath)
        {
            return new DynamicsDomainException("Could not determine mime type for file '" + filePath + "'. Mime Type must be specified.");
        }

        public static Exception InvalidDocument()
        {
            return new DynamicsDomainException("Specified note is not an attachment record");
        }

        /// <summary>
        /// These last four are typed as DynamicsDomainException, so callers get the specific type
        /// without a cast.
        /// </summary>
        public static DynamicsDomainException InvalidFileName()
        {
            return new DynamicsDomainException("Specified attachment does not have a file name");
        }

        public static DynamicsDomainException InvalidDocumentBody()
        {
            return new DynamicsDomainException("Specified attachment does not have a document body");
        }

        /// <summary>
        /// Keeps the load failure as the inner exception and repeats its message after "Config file
        /// load error: ".
        /// </summary>
        public static DynamicsDomainException ConfigFileLoadError(Exception ex)
        {
            return new DynamicsDomainException("Config file load error: " + ex.Message, ex);
        }

        public static DynamicsDomainException InvalidLogicalName()
        {
            return new DynamicsDomainException("Logical name must be specifed.");
        }
    }
}
