/*
 * Builds the DiscoveryException objects that the discovery gateway throws, with message text
 * formatted under the invariant culture so that arguments do not change with the machine's locale.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Discovery.Exceptions
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// Wraps string.Format with CultureInfo.InvariantCulture; the placeholders in format must
        /// fit the argument count, or string.Format throws FormatException.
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

        public static Exception InvalidOptionEx(string name, string option)
        {
            return new DiscoveryException(FormatInvariant("Invalid {0} option: {1}.", name, option));
        }
    }
}
