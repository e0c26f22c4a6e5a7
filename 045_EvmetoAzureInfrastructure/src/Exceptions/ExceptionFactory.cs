/*
 * Central factory for the exceptions used by discovery, finalization, configuration and filtering,
 * with messages formatted in the invariant culture. Most methods return the exception so callers
 * write `throw ExceptionFactory.X(...)`; the filter-related ones throw it themselves. The
 * exception types vary between DiscoveryException, ArgumentException and ApplicationException,
 * which matters to callers that catch by type.
 */
using System;
using System.Globalization;
using static Evmeto.Azure.Infrastructure.Integration.Data.Filter;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Exceptions
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// The invariant culture keeps message formatting the same whatever the machine's locale.
        /// </summary>
        public static string FormatInvariant(string format, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        public static DiscoveryException InvalidActivityEx(string name)
        {
            return new DiscoveryException(FormatInvariant("The command '{0}' is not a recognized activity.", name));
        }

        public static Exception AzureServiceInitializationEx()
        {
            return new DiscoveryException("Azure Service not initialized");
        }

        /// <summary>
        /// Raised as ApplicationException, not DiscoveryException, so it reports a configuration
        /// problem in the connection rather than a discovery one.
        /// </summary>
        public static Exception EmptyConfigurationFieldEx(string name)
        {
            return new ApplicationException(FormatInvariant(
                "You must specify a value for the '{0}' field in your connection.", name));
        }

        public static Exception InvalidOptionEx(string name, string option)
        {
            return new DiscoveryException(FormatInvariant("Invalid {0} option: {1}.", name, option));
        }

        public static Exception InvalidFolderEx(string folder)
        {
            return new DiscoveryException(FormatInvariant("The specified folder '{0}' does not exist.", folder));
        }

        public static Exception MissingRequiredParameterEx(string name)
        {
            return new ArgumentException(FormatInvariant("You must provide a value for the {0} parameter.", name));
        }

        public static Exception MissingRequiredValueException(string name)
        {
            return new ArgumentException(FormatInvariant("{0} value must be specified.", name));
        }

        public static Exception TemplateFileNotSpecifiedException()
        {
            return new ArgumentException("Template File must be specified.");
        }

        public static Exception InvalidTemplateException()
        {
            return new ApplicationException("Template must be specified.");
        }

        /// <summary>
        /// This method and the four after it throw the exception themselves instead of returning
        /// it, so the call alone raises the error.
        /// </summary>
        public static Exception DuplicateFilterKeyException(string name)
        {
            // The name is concatenated directly rather than passed through FormatInvariant.
            throw new ApplicationException("Filter '" + name + "' has already been specified. Filters cannot contain multiple filters with the same name.");
        }

        public static Exception FilterTypeNotSupportedException(Type type)
        {
            throw new ArgumentException(FormatInvariant("Filter type '{0}' is not supported.", type.Name));
        }

        public static Exception FilterOperatorNotSupportedException(Operator op)
        {
            throw new ArgumentException(FormatInvariant("Filter operator '{0}' is not supported.", op));
        }

        public static Exception UnknownFilterException(string name)
        {
            throw new ArgumentException(FormatInvariant("Unknown filter '{0}'.", name));
        }

        public static Exception FilterOperatorConversionEx(Evmeto.IntegrationModule.Common.FilterOperator op)
        {
            throw new ApplicationException(FormatInvariant("Fiter operator conversion error from {0}.", op));
        }
    }
}
