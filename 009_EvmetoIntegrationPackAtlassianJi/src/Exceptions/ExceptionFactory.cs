/*
 * Defines the exception raised for invalid activity configuration and a factory of methods that
 * build it with fixed messages. Callers throw the returned Exception themselves.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Exceptions
{
    /// <summary>
    /// The four constructors follow the standard exception pattern.
    /// </summary>
    public class InvalidActivityException : Exception
    {
        public InvalidActivityException()
        {
        }

        public InvalidActivityException(string message) : base(message)
        {
        }

        public InvalidActivityException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The protected constructor lets the exception be rebuilt from serialized data.
        /// </summary>
        protected InvalidActivityException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    public static class ExceptionFactory
    {

        /// <summary>
        /// The property name is inserted into the message with invariant culture formatting.
        /// </summary>
        public static Exception MissingRequiredPropertyException(string name)
        {
            return new InvalidActivityException(FormatMessage("You must provide a value for the '{0}' property.", name));
        }
        /// <summary>
        /// Invariant culture keeps formatted arguments such as numbers independent of the machine's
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

        /// <summary>
        /// The list of available transitions is inserted as given, so its layout is set by the
        /// caller.
        /// </summary>
        public static Exception TransitionNotFound(string availableTransitions)
        {
            return new InvalidActivityException(string.Format("Specified transition not found. Available transitions: {0}", availableTransitions));
        }

        public static Exception TransitionIdNotNumeric()
        {
            return new InvalidActivityException("Specifiy a number for Transition Id.");
        }

    }
}
