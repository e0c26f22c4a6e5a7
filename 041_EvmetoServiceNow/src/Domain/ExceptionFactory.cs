/*
 * Builds the exceptions raised when a required connection field or discovery parameter is empty,
 * putting the missing name into the message.
 */
using System;
using IntegrationModuleConnectionException = Evmeto.IntegrationModule.Common.ConnectionException;
using IntegrationModuleDiscoveryException = Evmeto.IntegrationModule.Discovery.DiscoveryException;

namespace Evmeto.ServiceNow.Domain
{
    public static class ExceptionFactory
    {
        public static Exception EmptyConnectionFieldException(string name)
            => new IntegrationModuleConnectionException($"You must provide a value for the '{name}' connection field.");

        public static IntegrationModuleDiscoveryException EmptyParameterException(string name)
            => new IntegrationModuleDiscoveryException($"You must provide a value for the required parameter '{name}'");

        /// <summary>
        /// The table name goes through the general parameter message with the fixed name Table
        /// Name.
        /// </summary>
        public static IntegrationModuleDiscoveryException EmptyTableNameException()
            => EmptyParameterException("Table Name");
    }
}
