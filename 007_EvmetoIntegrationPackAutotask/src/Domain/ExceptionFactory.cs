/*
 * Builds the domain exceptions used by the activity commands and returns them for the caller to
 * throw.
 */
using System;
using System.Globalization;

namespace Evmeto.IntegrationPack.Autotask.Domain
{
    public static class ExceptionFactory
    {
        public static Exception InvalidCommand(string cmdName)
        {
            return new AutotaskDomainException(FormatMessage("Invalid command '{0}' specified.", cmdName));
        }

        private static string FormatMessage(string format, params object[] parameters)
        {
            // Invariant culture makes numbers in messages format the same under any locale. For
            // example, MissingRequiredInput("Entity", "Create Resource") gives "A 'Entity' is
            // required for the Create Resource activity."
            return string.Format(CultureInfo.InvariantCulture, format, parameters);
        }

        public static Exception InvalidInputType(string type)
        {
            // Uses plain concatenation rather than FormatMessage, so braces in the type name are
            // kept as written.
            return new AutotaskDomainException("Invalid input type: " + type);
        }

        public static Exception MissingRequiredInput(string inputName, string activityName)
        {
            return new AutotaskDomainException(FormatMessage("A '{0}' is required for the {1} activity.", inputName, activityName));
        }

        public static Exception ValueTooLargeException(string propertyName, long maxValue)
        {
            return new AutotaskDomainException(FormatMessage("Maximum allowed value for property '{0}' is {1}.", propertyName, maxValue));
        }

        public static Exception ValueTooSmallException(string propertyName, long minValue)
        {
            return new AutotaskDomainException(FormatMessage("Minimum allowed value for property '{0}' is {1}.", propertyName, minValue));
        }
    }
}
