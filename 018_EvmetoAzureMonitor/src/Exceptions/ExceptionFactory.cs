/*
 * Builds the module's error exceptions with messages formatted in the invariant culture, so
 * numbers and dates in them read the same on any machine.
 */
using System;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Azure.Monitor.Exceptions
{
    public static class ExceptionFactory
    {
        public static string FormatInvariant(string format, params object[] arguments)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, format, arguments);
        }

        /// <summary>
        /// EmptyConfigurationFieldEx("TenantId") returns an ApplicationException whose message
        /// names 'TenantId'; callers throw it themselves.
        /// </summary>
        public static Exception EmptyConfigurationFieldEx(string name)
        {
            return new ApplicationException(FormatInvariant("You must specify a value for the '{0}' field in your connection.", name));
        }

        public static Exception MissingRequiredParameterEx(string name)
        {
            return new ArgumentException(FormatInvariant("You must provide a value for the {0} parameter.", name));
        }

        public static Exception MissingRequiredValueException(string name)
        {
            return new ArgumentException(FormatInvariant("{0} value must be specified.", name));
        }

        /// <summary>
        /// This method and the three below throw from inside instead of returning, so the exception
        /// is raised by the call and the call site's own throw statement is never reached.
        /// </summary>
        public static Exception UnknownFilterException(string name)
        {
            throw new ArgumentException(FormatInvariant("Unknown filter '{0}'.", name));
        }

        public static Exception FilterOperatorConversionEx(FilterOperator op)
        {
            throw new ApplicationException(FormatInvariant("Filter operator conversion error from {0}.", op));
        }

        public static Exception InvalidFilterValueNull(string filterName)
        {
            throw new ArgumentException(FormatInvariant("Invalid null filter value for filter {0}.", filterName));
        }

        public static Exception InvalidFilterValueEmptyString(string filterName)
        {
            throw new ArgumentException(FormatInvariant("Invalid empty string filter value for filter {0}.", filterName));
        }
    }
}
