/*
 * Builds, but does not throw, the exceptions used across the module; callers write throw
 * ExceptionFactory.X(...), so the stack trace starts at their own throw statement. PowerShell
 * RuntimeException covers unsupported operators, invalid property values and empty connection
 * fields. ApplicationException covers bad input, output and filter types and setup failures.
 * DiscoveryException covers invalid options, and ActivityInputException covers a missing update
 * parameter. Most messages are formatted with the invariant culture.
 */
using System;
using System.Globalization;
using System.Management.Automation;

using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Exceptions
{
    public static class ExceptionFactory
    {
        public static Exception UnsupportedFilterOperator(Evmeto.IntegrationModule.Common.FilterOperator op)
        {
            // The message shows op.ToString(), the enum's name for the operator value.
            return new RuntimeException(FormatInvariant("Filter operator '{0}' not supported", op.ToString()));
        }

        public static Exception InvalidPropertyValue(string name, string value)
        {
            return new RuntimeException(FormatInvariant("Invalid value specified for {0}: {1}", name, value));
        }

        public static Exception InvalidInput(string name)
        {
            return new ApplicationException(FormatInvariant("Invalid input: {0}", name));
        }

        public static Exception InvalidInputType(string type)
        {
            return new ApplicationException(FormatInvariant("Invalid input type: {0}", type));
        }

        public static Exception InvalidOutputType(string type)
        {
            return new ApplicationException(FormatInvariant("Invalid output type: {0}", type));
        }

        public static Exception InvalidFilterType(string type)
        {
            return new ApplicationException(FormatInvariant("Invalid filter type: {0}", type));
        }



        public static Exception CannotObtainAssemblyFolder()
        {
            return new ApplicationException("Cannot obtain assembly folder");
        }



        public static Exception DalnoVikServiceInitialization()
        {
            return new ApplicationException("EaysVista Service not initialized");
        }

        public static Exception EmptyConfigurationFieldException(string name)
        {
            // Example: name "Server" gives "You must specify a value for the 'Server' field in
            // your connection."
            return new RuntimeException(FormatInvariant("You must specify a value for the '{0}' field in your connection.", name));
        }
        
        public static Exception NoUpdateParameter()
        {
            return new ActivityInputException("You must specify at least one parameter to update.");
        }

        
        /// <summary>
        /// The invariant culture keeps numbers and dates in messages the same on every machine. A
        /// placeholder without a matching argument makes string.Format throw FormatException.
        /// Example: ("Invalid input: {0}", "Limit") gives "Invalid input: Limit".
        /// </summary>
        public static string FormatInvariant(string format, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        /// <summary>
        /// Example: ("Search By", "Name") gives "Invalid Search By option: Name." This message is
        /// built by interpolation, so it uses the current culture rather than FormatInvariant.
        /// </summary>
        public static Exception InvalidOption(string name, string option)
        {
            return new DiscoveryException($"Invalid {name} option: {option}.");
        }
    }
}
