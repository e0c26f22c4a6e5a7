/*
 * Builds InvalidActivityException instances with user-facing messages for missing properties,
 * missing configuration, a monitor with no trigger enabled, and a field not found in a table. Each
 * method returns the exception instead of throwing it, so callers write "throw
 * ExceptionFactory.X(...)". All messages are formatted with the invariant culture.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Exceptions
{
    public static class ExceptionFactory
    {
        public static Exception MissingRequiredPropertyException(string name)
        {
            return new InvalidActivityException(FormatMessage("You must provide a value for the '{0}' property.", name));
        }

        public static Exception MissingRequiredConfigPropertyException(string name)
        {
            return new InvalidActivityException(FormatMessage("You must provide a value for the '{0}' configuration property.", name));
        }

        public static Exception MissingMonitorTriggerException()
        {
            // Both option names are fixed, so this message is the same on every call.
            return new InvalidActivityException(FormatMessage("You must enable {0} and/or {1} to run the monitor.", "Monitor New Records", "Monitor Updated Records"));
        }
        
        public static Exception FieldNotFoundException(string tableName, string fieldName)
        {
            // The field name goes into the first placeholder and the table name into the second,
            // the reverse of the parameter order.
            return new InvalidActivityException(FormatMessage("Could not find the '{0}' field in the '{1}' table/view.", fieldName, tableName));
        }

        private static string FormatMessage(string format, params object[] arguments)
        {
            return String.Format(CultureInfo.InvariantCulture, format, arguments);
        }
    }
}
