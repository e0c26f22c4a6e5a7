/*
 * Builds the exceptions the Zendesk module reports, each with a fixed message that quotes the
 * offending property, field, parameter or type name. Connection and field problems get a
 * ConnectionException, while parameter and custom field problems get a DiscoveryException.
 */
using System;

using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Zendesk.Domain
{
    public class ExceptionFactory
    {
        public static Exception InvalidConnectionException(string property)
        {
            return new ConnectionException("You must provide a value for the '" + property + "' property.");
        }

        public static Exception EmptyConfigurationFieldException(string name)
        {
            return new ConnectionException("You must specify a value for the '" + name + "' field in your connection.");
        }

        public static DiscoveryException EmptyParameterException(string name)
        {
            return new DiscoveryException("You must provide a value for the required parameter '" + name + "'");
        }

        public static Exception FieldNotSupported(string field)
        {
            return new ConnectionException("The specified field '" + field + "' is not supported.");
        }

        public static Exception FieldTypeSupported(string fieldtype)
        {
            return new ConnectionException("The specified field type '" + fieldtype + "' is not supported.");
        }

        public static Exception RecordTypeSupported(string recordType)
        {
            return new ConnectionException("The specified record type '" + recordType + "' is not supported.");
        }

        /// <summary>
        /// Reuses EmptyParameterException, so the message names the parameter 'Record Type', the
        /// same text as Names.Discovery.RecordType.
        /// </summary>
        public static DiscoveryException EmptyRecordTypeException()
        {
            return EmptyParameterException("Record Type");
        }

        /// <summary>
        /// Unlike the other members, this raises the DiscoveryException itself instead of returning
        /// it, so a caller's own throw statement is never reached.
        /// </summary>
        public static Exception CustomFieldTypeNotSupported(string typeName)
        {
            throw new DiscoveryException("The specified custom field type '" + typeName + "' is not supported.");
        }
    }
}
