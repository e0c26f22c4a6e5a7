/*
 * Centralizes the activity's error messages. Each method formats a message with invariant culture
 * and returns, rather than throws, the exception, so callers write throw ExceptionFactory.X(...).
 * Every method except CiscoPiRequestException produces a RunbookException. CiscoPiRequestException
 * produces a CiscoPiServiceException that wraps the originating WebException. Messages name the
 * offending property, command, target, relation, type or field, so a runbook failure shows what to
 * correct.
 */
using System;
using System.Globalization;
using System.Net;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// Invariant culture keeps numbers in messages independent of the host's regional settings.
        /// </summary>
        private static string FormatMessage(string format, params object[] parameters)
        {
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception MissingConfigurationPropertyException(string propertyName)
        {
            var msg = FormatMessage("Configuration property '{0}' must be specified.", propertyName);
            return new RunbookException(msg);
        }

        public static Exception MissingRequiredInputException(string commandName, string inputName)
        {
            var msg = FormatMessage("Command '{0}' requires '{1}' to be specified.", commandName, inputName);
            return new RunbookException(msg);
        }

        public static Exception InvalidCommand(string cmdName)
        {
            var msg = FormatMessage("Invalid command '{0}' specified.", cmdName);
            return new RunbookException(msg);
        }

        public static Exception InvalidTargetException(string target, string cmdName)
        {
            var msg = FormatMessage("Invalid target '{0}' for activity '{1}'.", target, cmdName);
            return new RunbookException(msg);
        }

        public static Exception UnsupportedRelationException(Relation relation)
        {
            // The relation is formatted through string.Format, which gives the enum member's name.
            // For example: Filter relation 'Contains' is not supported.
            var msg = FormatMessage("Filter relation '{0}' is not supported.", relation);
            return new RunbookException(msg);
        }

        public static Exception InvalidFilterPropertyNameException(string name)
        {
            var msg = FormatMessage("Invalid filter property name '{0}'", name);

            return new RunbookException(msg);
        }

        public static Exception ValueTooSmallException(string propertyName, int minValue)
        {
            // Example: ("Max Results", 1) produces "Minimum allowed value for property 'Max
            // Results' is 1."
            return new RunbookException(FormatMessage("Minimum allowed value for property '{0}' is {1}.", propertyName, minValue));
        }

        public static Exception ValueTooLargeException(string propertyName, int maxValue)
        {
            return new RunbookException(FormatMessage("Maximum allowed value for property '{0}' is {1}.", propertyName, maxValue));
        }

        public static Exception CiscoPiRequestException(string exMsg, WebException ex)
        {
            // A null or empty exMsg falls back to the WebException's own message. The WebException
            // becomes the inner exception, so its details stay reachable by handlers.
            return new CiscoPiServiceException(
                string.Format(CultureInfo.InvariantCulture, "Cisco PI HTTP request error: \n{0}.", exMsg.IsNullOrEmpty() ? ex.Message : exMsg),
                ex);
        }

        public static Exception InvalidDisplayName(string displayName, string className)
        {
            return new RunbookException(FormatMessage("Invalid display name '{0}' specified for {1}.", displayName, className));
        }

        public static Exception InvalidFilterRelation(Relation relation)
        {
            return new RunbookException(FormatMessage("Invalid filter relation specified: {0}.", relation));
        }

        public static Exception InvalidTypeSpecified(string typeName)
        {
            return new RunbookException(FormatMessage("Invalid type specified: {0}.", typeName));
        }

        public static Exception InvalidCreateTimeFiled(string createTimeField)
        {
            return new RunbookException(FormatMessage("Invalid Create Time field specified: {0}.", createTimeField));
        }

        public static Exception InvalidDateTimeField(string name)
        {
            // AlarmQueryBuilder.IsLocalDateTime throws this for a date field it does not list.
            return new RunbookException(FormatMessage("Invalid DateTime field specified: {0}.", name));
        }

        public static Exception MonitorNewOrUpdatedNotSpecified()
        {
            // The message is fixed text, so FormatMessage is not used.
            var msg = "You must specify to monitor for new or updated records.";

            return new RunbookException(msg);
        }
    }
}
