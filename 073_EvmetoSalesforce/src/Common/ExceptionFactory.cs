/*
 * Builds the module's error exceptions and returns them for the caller to throw. Missing
 * properties and discovery problems become DiscoveryException. Missing connection fields and
 * invalid values become ConnectionException. Unparsable values become FormatException.
 */
using System;

using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Salesforce.Common
{
    public static class ExceptionFactory
    {
        public static Exception MissingRequiredPropertyEx(string name)
        {
            return new DiscoveryException("You must provide a value for the '" + name + "' property.");
        }

        public static Exception MissingRequiredConnectionFieldEx(string name)
        {
            return new ConnectionException("You must provide a value for the '" + name + "' field.");
        }

        public static Exception InvalidPropertyEx(string name, object value)
        {
            // Returns a ConnectionException. ConfigFactory raises it for a bad
            // SessionTimeoutMinutes from either input path, for example "Invalid
            // SessionTimeoutMinutes value specified: 0.".
            return new ConnectionException($"Invalid {name} value specified: {value}.");
        }

        public static Exception DiscoveryPropertyNotSpecifiedEx(string name)
        {
            return new DiscoveryException("Property " + name + " not specified.");
        }

        public static FormatException InvalidCastEx(object value, string typeName)
        {
            // The value is embedded through its ToString, giving for example "'x' is not
            // recognized as a valid DateTime object".
            return new FormatException($"'{value}' is not recognized as a valid {typeName} object");
        }

        public static Exception InvalidOption(string name, string option)
        {
            return new DiscoveryException("Invalid " + name + " option: " + option + ".");
        }
    }
}
