/*
 * Builds, but does not throw, the exceptions for ServiceNow lookup failures and date/time parse
 * failures; callers throw the returned object. Every message goes through one invariant-culture
 * formatting helper.
 */
using System;
using System.Globalization;

namespace Evmeto.IntegrationLibrary.ServiceNow.Exceptions
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public static class ExceptionFactory
    {
        public static Exception ServiceNowTargetNotFound(string name)
        {
            return new ArgumentException(FormatMessage("Could not find a ServiceNow table or database view with the name '{0}'", name));
        }

        public static Exception UserNotFoundException(string userName)
        {
            return new ArgumentException(FormatMessage("Could not find ServiceNow user with user name '{0}'", userName));
        }

        /// <summary>
        /// The inner exception's type name leads the message, and the exception is kept as
        /// InnerException; a null innerException throws NullReferenceException while the message is
        /// being built.
        /// </summary>
        public static Exception VerifyUserDateTimeFormat(string name, string value, string format, Exception innerException)
        {
            return new ApplicationException(
                FormatMessage(
                    "{0} caught when trying to retrieve {1} value. Value '{2}' is inconsitent with configured Date/Time format '{3}'. Please verify that the user Date/Time format(s) have been configured correctly and are consistent with value(s) configured for the user in ServiceNow.",
                    innerException.GetType().Name,
                    name,
                    value,
                    format),
                innerException);
        }

        /// <summary>
        /// Invariant culture keeps the formatted messages the same whatever the current thread
        /// culture is.
        /// </summary>
        private static string FormatMessage(string format, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }
    }
}
