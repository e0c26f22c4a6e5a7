/*
 * Builds the validation exceptions the integration pack raises, each an InvalidActivityException
 * with a fixed message, some with a property name or alarm id inserted.
 */
using System;
using System.Globalization;

namespace Evmeto.IntegrationPack.CA.Spectrum.Exceptions
{
    public static class ExceptionFactory
    {
        /// <summary>
        /// Returns the exception rather than throwing it, so callers write throw
        /// ExceptionFactory.X(...); the declared type is Exception, but a catch on
        /// InvalidActivityException still matches.
        /// </summary>
        public static Exception MissingRequiredPropertyException(string name)
        {
            return new InvalidActivityException(
                FormatMessage("You must provide a value for the '{0}' property.", name));
        }

        /// <summary>
        /// The invariant culture keeps the message text the same whatever the thread's culture is.
        /// </summary>
        private static string FormatMessage(string format, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        public static Exception MonitorAlarmMissingAtLeastOneFilter()
        {
            return new InvalidActivityException("The Monitor Alarm requires at least one filter.");
        }

        public static Exception SpecifiedAlarmNotFound(string id)
        {
            return new InvalidActivityException(FormatMessage("The alarm {0} was not found", id));
        }

        public static Exception SpecifiedAlarmNotClearable(string id)
        {
            return new InvalidActivityException(FormatMessage("The alarm {0} is not user clearable.", id));
        }

        public static Exception MonitorAlarmMissingMonitorForNewOrUpdated()
        {
            return new InvalidActivityException("New Alarms and Updated Alarms properties are both set to False. One must be True.");
        }
    }
}
