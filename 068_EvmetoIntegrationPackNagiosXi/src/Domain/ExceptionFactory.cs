/*
 * Builds the exceptions the integration pack throws, each with a fixed English message filled in
 * under the invariant culture so numbers and enum names read the same on every machine. Most are
 * RunbookException; XML parse and internal-name errors are NagiosXmlParseException, and HTTP
 * errors are NagiosServiceException. Callers throw the returned value, as in throw
 * ExceptionFactory.InvalidObjectType(objectType), so these methods only create exceptions.
 */
namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    using System;
    using System.Globalization;
    using Activities.ActivityData.Common;
    using Common.Integration.Exception;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Service;
    using Service.Xml;
    using Type = Activities.ActivityData.NagiosScheduledDowntime.Type;

    public static class ExceptionFactory
    {
        /// <summary>
        /// Takes its format and values as string.Format does; a null value prints as empty text.
        /// </summary>
        private static string FormatMessage(string format, params object[] parameters)
        {
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }
        public static Exception MissingRequiredInput(string commandName, string inputName)
        {
            return new RunbookException(FormatMessage("Command '{0}' requires '{1}' to be specified.", commandName, inputName));
        }
        public static Exception UnexpectedInputValue(string commandName, string inputName, string value, string requiredValue)
        {
            // The input name fills both {1} slots, and the required value is printed without
            // quotes. For value "x", input "Mode", command "C" and required value "y", the message
            // reads "Unexpected input value 'x' for 'Mode'. Command 'C' requires 'Mode' value to
            // be y."
            return new RunbookException(FormatMessage("Unexpected input value '{0}' for '{1}'. Command '{2}' requires '{1}' value to be {3}.", value, inputName, commandName, requiredValue));
        }
        public static Exception MissingRequiredConfigProperty(string propertyName)
        {
            return new RunbookException(FormatMessage("Configuration requires '{0}' to be specified.", propertyName));
        }
        public static Exception InvalidObjectType(string objectType)
        {
            return new RunbookException(FormatMessage("Invalid object type '{0}' specified.", objectType));
        }
        /// <summary>
        /// The enum overload prints the member name, so ObjectType.SERVICE shows as 'SERVICE'.
        /// </summary>
        public static Exception InvalidObjectType(ObjectType objectType)
        {
            return new RunbookException(FormatMessage("Invalid object type '{0}' specified.", objectType));
        }
        public static Exception InvalidCommand(string cmdName)
        {
            return new RunbookException(FormatMessage("Invalid command '{0}' specified.", cmdName));
        }
        public static Exception NagiosXmlParseException(string elementName)
        {
            return new NagiosXmlParseException(FormatMessage("Failed to retrieve {0} element text.", elementName));
        }
        public static Exception NagiosXmlParseException(string elementName, string attributeName)
        {
            return new NagiosXmlParseException(FormatMessage("Failed to retrieve {0} element {1} attribute text.", elementName, attributeName));
        }

        /// <summary>
        /// Reported as an XML parse failure rather than a runbook error, like the two element
        /// helpers above.
        /// </summary>
        public static Exception InvalidInternalName(string internalName)
        {
            return new NagiosXmlParseException(FormatMessage("Invalid internal name specified: {0}.", internalName));
        }
        public static Exception InvalidFilterRelation(Relation relation)
        {
            return new RunbookException(FormatMessage("Invalid filter relation specified: {0}.", relation));
        }

        public static Exception InvalidDisplayName(string displayName, string className)
        {
            return new RunbookException(FormatMessage("Invalid display name '{0}' specified for {1}.", displayName, className));
        }

        /// <summary>
        /// Keeps the caught exception as the inner exception and repeats its message in the text;
        /// the string overload below has no inner exception.
        /// </summary>
        public static Exception NagiosHttpRequestException(Exception ex)
        {
            return new NagiosServiceException(string.Format(CultureInfo.InvariantCulture, "Nagios HTTP request error: {0}.", ex.Message), ex);
        }

        public static Exception NagiosHttpRequestException(string error)
        {
            return new NagiosServiceException(string.Format(CultureInfo.InvariantCulture, "Nagios HTTP request error: {0}.", error));
        }

        public static Exception InvalidStateValue(string value)
        {
            return new RunbookException(string.Format(CultureInfo.InvariantCulture,"Invalid State value specified: {0}.", value));
        }

        public static Exception GetHostStatusFailure(string hostName)
        {
            return new RunbookException(string.Format(CultureInfo.InvariantCulture, "Failed to retrieve host status for host: {0}.", hostName));
        }

        public static Exception GetServiceStatusFailure(string hostName, string service)
        {
            return new RunbookException(string.Format(CultureInfo.InvariantCulture, "Failed to retrieve service status for host: {0}, service: {1}.", hostName, service));
        }

        /// <summary>
        /// For 60, the message asks for at least 60 seconds.
        /// </summary>
        public static Exception InvalidMonitorInterval(int minMonitorInterval)
        {
            return new RunbookException(FormatMessage("Please specify a monitor interval that is at least {0} seconds.", minMonitorInterval));
        }

        public static Exception DuplicateFilter(string filterName)
        {
            return new RunbookException(FormatMessage("Duplicate filter specified: {0}.", filterName));
        }

        /// <summary>
        /// One message covers both a group that does not exist and a group with no hosts.
        /// </summary>
        public static Exception HostGroupNotFound(string hostGroupName)
        {
            return new RunbookException(FormatMessage("The specifed host group '{0}' does not exist or does not contain any hosts.", hostGroupName));
        }

        public static Exception ServiceGroupNotFound(string serviceGroupName)
        {
            return new RunbookException(FormatMessage("The specifed service group '{0}' does not exist or does not contain any services.", serviceGroupName));
        }

        public static Exception InvalidDowntimeScope(DowntimeScope scope)
        {
            return new RunbookException(string.Format(
                CultureInfo.InvariantCulture, "Invalid Downtime Scope specified: {0}.", scope));
        }

        public static Exception InvalidDowntimeType(Type downtimeType)
        {
            return new RunbookException(string.Format(
            CultureInfo.InvariantCulture, "Invalid Downtime Type specified: {0}.", downtimeType));
        }

        /// <summary>
        /// Takes no arguments and always uses the same constant message.
        /// </summary>
        public static Exception InvalidTimeInterval()
        {
            return new RunbookException("Invalid time interval. Start Time must be less than or equal to End Time.");
        }

        /// <summary>
        /// The invalid characters are printed as one string exactly as passed, and unlike most
        /// messages here this one has no closing period.
        /// </summary>
        public static Exception InvalidFilterCharacters(string filterName, string invalidChars)
        {
            return new RunbookException(string.Format(
            CultureInfo.InvariantCulture,
            "{0} filter value contains the following invalid characters: {1}",
            filterName,
            invalidChars));
        }

        public static Exception InvalidStringFilterOperator(string stringFilterOperator)
        {
            return new RunbookException(string.Format(
            CultureInfo.InvariantCulture, "Invalid string filter operator: {0}", stringFilterOperator));
        }
    }
}
