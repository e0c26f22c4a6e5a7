using System;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Domain
{
    /// <summary>
    /// The module's error messages: connection errors for the cmdlets and the gateway, option errors
    /// for the designers and finalizers.
    /// </summary>
    public static class ExceptionFactory
    {
        public static Exception InvalidConnectionException(string property)
        {
            return new ConnectionException("You must provide a value for the '" + property + "' property.");
        }

        public static Exception EmptyConfigurationFieldException(string name)
        {
            return new ConnectionException("You must specify a value for the '" + name + "' field in your connection.");
        }

        public static Exception InvalidOption(string name, string option)
        {
            return new DiscoveryException($"Invalid {name} option: {option}.");
        }

        public static Exception ActivityNotFound(string name)
        {
            return new DiscoveryException("The command " + name + " is not a recognized activity.");
        }
    }
}
