using System;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Exception;

namespace Evmeto.Common.Integration.Verify
{
    /// <summary>
    /// Extension methods for verifying date and time values.
    /// </summary>
    public static class VerifyDateTimeExtensions
    {
        /// <summary>
        /// Verify that the date is less than the specified limit.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="limit">Limit the parameter must be less than.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<DateTime> IsLessThan(this VerifyContext<DateTime> param, DateTime limit)
        {
            // The comparison is strict, so a value equal to the limit throws.
            if (param.Value < limit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_LessThan.FormatWith(param.Name, param.Value, limit));
        }

        /// <summary>
        /// Verify that the date is less than or equal to the specified limit.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="limit">Limit the parameter must be less than or equal to.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<DateTime> IsLessThanOrEqualTo(this VerifyContext<DateTime> param, DateTime limit)
        {
            // Equal to the limit passes here, unlike IsLessThan.
            if (param.Value <= limit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_LessThanOrEqualTo.FormatWith(param.Name, param.Value, limit));
        }

        /// <summary>
        /// Verify that the date is greater than the specified limit.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="limit">Limit the parameter must be greater than.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<DateTime> IsGreaterThan(this VerifyContext<DateTime> param, DateTime limit)
        {
            // Strict comparison, so a value equal to the limit throws.
            if (param.Value > limit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_GreaterThan.FormatWith(param.Name, param.Value, limit));
        }

        /// <summary>
        /// Verify that the date is greater than or equal to the specified limit.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="limit">Limit the parameter must be greater than or equal to.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<DateTime> IsGreaterThanOrEqualTo(this VerifyContext<DateTime> param, DateTime limit)
        {
            // Equal to the limit passes.
            if (param.Value >= limit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_GreaterThanOrEqualTo.FormatWith(param.Name, param.Value, limit));
        }

        /// <summary>
        /// Verify that the date is within the specified limits.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="lowerLimit">Lower limit the parameter must be greater than or equal to.</param>
        /// <param name="upperLimit">Upper limit the parameter must be less than or equal to.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<DateTime> IsBetween(this VerifyContext<DateTime> param, DateTime lowerLimit, DateTime upperLimit)
        {
            // Both ends are inclusive; if lowerLimit is above upperLimit, no value can pass.
            if (lowerLimit <= param.Value && param.Value <= upperLimit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_IsWithin.FormatWith(param.Name, param.Value, lowerLimit, upperLimit));
        }
    }
}
