/*
 * Builds the module's exceptions with fixed user-facing messages. Most of these methods return the
 * exception for the caller to throw. Connection settings problems become ConnectionException,
 * discovery problems become DiscoveryException, and a catalog request for an unsupported object
 * type becomes a PowerShell RuntimeException.
 */
using System;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using FilterOperator = Evmeto.IntegrationModule.Common.FilterOperator;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// Report when a property (can be either mandatory or optional) is not provided in connection properties
        /// </summary>
        public static Exception InvalidConnectionProperty(string property)
        {
            // Uses the same exception type as EmptyConfigurationFieldException; only the wording
            // differs, naming a property rather than a connection field.
            return new ConnectionException($"You must provide a value for the '{property}' property.");
        }

        /// <summary>
        /// Report when required connection property is not set.
        /// </summary>
        public static Exception EmptyConfigurationFieldException(string name)
        {
            return new ConnectionException($"You must specify a value for the '{name}' field in your connection.");
        }

        /// <summary>
        /// Declared as DiscoveryException rather than Exception, so callers can use the specific
        /// type without casting.
        /// </summary>
        public static DiscoveryException RequiredParameter(string name)
        {
            return new DiscoveryException($"You must provide a value for the required parameter '{name}'.");
        }

        public static Exception FilterOperatorNotSupported(FilterOperator op)
        {
            throw new ApplicationException($"Filter operator is not supported: '{op}'.");
        }

        public static Exception ActivityNotFound(string name)
        {
            return new DiscoveryException($"The command {name} is not a recognized activity.");
        }

        /// <summary>
        /// RuntimeException is the PowerShell engine type from System.Management.Automation.
        /// </summary>
        public static Exception InvalidCatalogRecordType(string recordType)
        {
            return new RuntimeException($"Cannot retrieve catalog for object type '{recordType}'.");
        }
    }
}
