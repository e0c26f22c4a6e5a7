/*
 * Builds the exceptions the activities raise. Missing inputs, missing runbook parameters and
 * unknown runbook servers become InvalidActivityException. ExecuteActivityException folds a whole
 * chain of inner exception messages into the text of one ApplicationException.
 */
using System;
using System.Globalization;
using System.Text;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public static class ExceptionFactory
    {
        public static InvalidActivityException MissingRequiredInputException(string name)
        {
            // Invariant culture keeps the message the same whatever the host's regional settings
            // are.
            var activityError = string.Format(
                CultureInfo.InvariantCulture, "You must provide a value for the '{0}' input property.", name);

            return new InvalidActivityException(activityError);
        }

        public static InvalidActivityException MissingRunbookParameterException(string name)
        {
            var error = string.Format(
                CultureInfo.InvariantCulture,
                "You must provide a value for the '{0}' runbook parameter.",
                name);

            return new InvalidActivityException(error);
        }

        public static InvalidActivityException RunbookServerNotFound(string name)
        {
            var activityError = $"Could not find runbook server with name '{name}'";

            return new InvalidActivityException(activityError);
        }

        /// <summary>
        /// The return type is Exception although the object built is an InvalidActivityException,
        /// so callers see only the base type.
        /// </summary>
        public static Exception RunbookServerNotFound(Guid id)
        {
            var activityError = $"Could not find runbook server with ID '{id}'";

            return new InvalidActivityException(activityError);
        }

        public static Exception ExecuteActivityException(Exception ex)
        {
            // For an exception 'A' that wraps 'B', which wraps 'C', the built text is "Exception:
            // AInner Exception: B C". Each inner message is preceded by a single space.
            var exceptionMessage = new StringBuilder();

            exceptionMessage.Append("Exception: " + ex.Message);

            var innerEx = ex.InnerException;

            if (innerEx != null)
            {
                exceptionMessage.Append("Inner Exception:");

                while (innerEx != null)
                {
                    exceptionMessage.Append(" " + innerEx.Message);

                    innerEx = innerEx.InnerException;
                }
            }

            // Only the messages survive: the original exception is not attached as the inner
            // exception of the new one.
            return new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                "An error has occurred. Please verify your settings are correct. {0}",
                exceptionMessage));
        }
    }
}
