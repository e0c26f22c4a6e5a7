/*
 * Builds InvalidActivityException instances that carry fixed, user-facing validation messages.
 * Each method only returns the exception, so the caller decides where to throw it. Only the
 * property-name and transition messages include text from the caller.
 */
using System;
using System.Globalization;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    public static class ExceptionFactory
    {
        public static Exception UnboundedQueryException()
        {
            return new InvalidActivityException("You must include at least one filter.");
        }

        public static Exception MissingRequiredPropertyException(string name)
        {
            // Example: name "Summary" yields "You must provide a value for the 'Summary'
            // property."
            return new InvalidActivityException(FormatMessage("You must provide a value for the '{0}' property.", name));
        }

        /// <summary>
        /// Uses the invariant culture so that formatted arguments do not change with the machine's
        /// regional settings.
        /// </summary>
        private static string FormatMessage(string format, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        public static Exception MonitorAlarmMissingMonitorForNewOrUpdated()
        {
            return new InvalidActivityException("Monitor New Issues and Monitor Updated Issues properties are both set to False. One must be True.");
        }

        public static Exception InvalidMonitorInterval()
        {
            return new InvalidActivityException("Monitor Interval must be greater than 0");
        }

        public static Exception SpecifyTransitionIdOrName()
        {
            return new InvalidActivityException("Specifiy a Transition Id or Transistion Name");
        }

        public static Exception TransitionNotFound(string availableTransitions)
        {
            // availableTransitions is inserted verbatim, so the caller must build the list text
            // itself.
            return new InvalidActivityException($"Specified transition not found. Available transitions: {availableTransitions}");
        }
        public static Exception TransitionIdNotNumeric()
        {
            return new InvalidActivityException("Specifiy a number for Transition Id.");
        }
    }
}
