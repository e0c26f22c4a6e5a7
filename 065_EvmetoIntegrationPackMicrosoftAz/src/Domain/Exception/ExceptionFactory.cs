/*
 * Builds the activity's standard exceptions with fixed message texts. Most of them are
 * `InvalidActivityException`; a command that is not supported gives `ArgumentException`.
 */
using System;
using System.Globalization;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception
{
    public static class ExceptionFactory
    {
        private static string FormatMessage(string format, params object[] parameters)
        {
            // Invariant culture keeps the message text the same whatever the machine's culture is.
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        /// <summary>
        /// Message names both the command and the missing input; the overload below names only the
        /// input.
        /// </summary>
        public static System.Exception MissingRequiredInputException(string commandName, string inputName)
        {
            return new InvalidActivityException(
                FormatMessage("Command '{0}' requires '{1}' to be specified.", commandName, inputName));
        }

        public static System.Exception MissingRequiredInputException(string inputName)
        {
            return new InvalidActivityException(
                FormatMessage("'{0}' must be specified.", inputName));
        }

        public static System.Exception CommandNotSupportedException(string commandName)
        {
            // An unsupported command name gives an argument error rather than an activity error.
            return new System.ArgumentException(
                FormatMessage("Command '{0}' is not supported.", commandName));
        }

        public static System.Exception PasswordFieldsMustMatch(string pw1, string pw2)
        {
            return new InvalidActivityException(FormatMessage("Password fields '{0}' and '{1}' must match.", pw1, pw2));
        }

        public static System.Exception AddUserException()
        {
            return new InvalidActivityException("User was not created as expected.");
        }

        public static System.Exception InvalidUserSpecified(string objectId)
        {
            return new InvalidActivityException(FormatMessage("User for specified Object ID '{0}' does not exist.", objectId));
        }

        public static System.Exception DisabledPlansNotSupportedWithMultipleLicenses()
        {
            return new InvalidActivityException("Disabled Plans are not supported when multiple licenses are specified.");
        }

        public static System.Exception InvalidFilterPropertyName(string name)
        {
            return new InvalidActivityException(FormatMessage("Invalid filter property name '{0}'", name));
        }

        public static System.Exception MissingRequiredConfigValue(string name)
        {
            return new InvalidActivityException(FormatMessage("Configuration property'{0}' must be specified.", name));
        }

        /// <summary>
        /// Used when neither of the two accepted kinds of credential is configured.
        /// </summary>
        public static System.Exception MissingRequiredConfigValueClientSecretOrUsername()
        {
            return new InvalidActivityException("You must either specify the Client Secret or the Username and Password properties.");
        }

        public static System.Exception InvalidIdSpecified(string propertyName)
        {
            // The property name is joined in directly, without `FormatMessage`.
            return new InvalidActivityException("The value specified for the " + propertyName + " property is not a valid GUID.");
        }
    }
}
