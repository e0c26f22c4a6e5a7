/*
 * Builds the exceptions the integration pack throws, each with a fixed English message. The
 * methods return the exception, and the caller throws it. Most are runbook exceptions with
 * messages formatted under the invariant culture, so numbers look the same on every machine.
 * Errors from the SolarWinds data side, such as bad object IDs, URIs, attachments or a config file
 * that fails to load, are SolarWindsDomainException, and an unsupported command is an
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.Common.Integration.Exception;

namespace Evmeto.IntegrationPack.SolarWinds
{
    public static class ExceptionFactory
    {

        /// <summary>
        /// The invariant culture keeps formatting the same on every machine. A null argument fills
        /// its slot with an empty string.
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
        /// ActivityCmdBase.ValidateRequiredInput uses this. For example, command "Ack" and input
        /// "Note" give "Command 'Ack' requires 'Note' to be specified."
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

        public static Exception CommandNotSupportedException(string commandName)
        {
            // This one is an ArgumentException rather than a RunbookException.
            return new ArgumentException(FormatMessage("Command '{0}' is not supported.", commandName));
        }

        public static Exception InvalidFilterPropertyNameException(string name)
        {
            return new RunbookException(FormatMessage("Invalid filter property name '{0}'", name));
        }

        /// <summary>
        /// ActivityCmdBase.ValidateMinValue calls this with an int that widens to long. A minimum
        /// of 1 for "Count" reads "Minimum allowed value for property 'Count' is 1."
        /// </summary>
        public static Exception ValueTooSmallException(string propertyName, long minValue)
        {
            return new RunbookException(FormatMessage("Minimum allowed value for property '{0}' is {1}.",propertyName, minValue));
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
        /// Fixed messages need no formatting, so they skip FormatMessage.
        /// </summary>
        public static Exception NoFiltersDefined()
        {
            return new RunbookException("At least one filter must be defined.");
        }

        public static Exception MonitorNewOrUpdatedNotSpecified()
        {
            return new RunbookException("You must specify to monitor for new or updated records.");
        }

        public static Exception InvalidDocument()
        {
            return new SolarWindsDomainException("Specified note is not an attachment record");
        }

        public static SolarWindsDomainException InvalidFileName()
        {
            return new SolarWindsDomainException("Specified attachment does not have a file name");
        }
        
        public static SolarWindsDomainException InvalidDocumentBody()
        {
            return new SolarWindsDomainException("Specified attachment does not have a document body");
            
        }

        /// <summary>
        /// Keeps the original exception as the inner exception and copies its message into the new
        /// one.
        /// </summary>
        public static SolarWindsDomainException ConfigFileLoadError(System.Exception ex)
        {
            return new SolarWindsDomainException("Config file load error: " + ex.Message, ex);
        }

        /// <summary>
        /// IDs are joined with commas and no spaces: [3, 7] gives "Invalid object ID(s): 3,7.", and
        /// an empty list gives "Invalid object ID(s): ."
        /// </summary>
        public static Exception InvalidObjectIds(List<long> invalidIds)
        {
            return new SolarWindsDomainException("Invalid object ID(s): " + String.Join(",", invalidIds) + ".");
        }

        /// <summary>
        /// The message is built by concatenation, so a null uri or objectType leaves an empty gap.
        /// </summary>
        public static Exception InvalidUri(string uri, string objectType)
        {
            return new SolarWindsDomainException("Invalid " + objectType + " URI specified: " + uri + ".");
        }
    }
}
