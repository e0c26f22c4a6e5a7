/*
 * Builds the InvalidActivityException messages thrown for bad inputs, formatted with the invariant
 * culture so the wording does not depend on the server's locale.
 */
using System.Globalization;

namespace Evmeto.IntegrationPack.TextManipulation.Helpers
{
    public static class ExceptionFactory
    {
        public static InvalidActivityException MissingRequiredInputException(string name)
        {
            return new InvalidActivityException(FormatMessage("You must provide a value for the '{0}' property.", name));
        }

        /// <summary>
        /// e.g. "Starting at" yields "The value of the 'Starting at' property is not valid. Value
        /// is out of range".
        /// </summary>
        public static InvalidActivityException InputOutOfRangeException(string name)
        {
            return InvalidInputException(name, "Value is out of range");
        }

        public static InvalidActivityException InvalidInputException(string name, string details)
        {
            return new InvalidActivityException(FormatMessage("The value of the '{0}' property is not valid. {1}", name, details));
        }
        
        private static string FormatMessage(string format, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }
    }
}
