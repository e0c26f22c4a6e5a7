using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Exception;

namespace Evmeto.Common.Integration.Verify
{
    /// <summary>
    /// Extension methods for verifying integer values.
    /// </summary>
    public static class VerifyIntegerExtensions
    {
        /// <summary>
        /// Verify that the number is less than the specified limit.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="limit">Limit the parameter must be less than.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<int> IsLessThan(this VerifyContext<int> param, int limit)
        {
            // The comparison is strict, so a value equal to the limit throws.
            if (param.Value < limit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_LessThan.FormatWith(param.Name, param.Value, limit));
        }

        /// <summary>
        /// Verify that the number is less than or equal to the specified limit.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="limit">Limit the parameter must be less than or equal to.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<int> IsLessThanOrEqualTo(this VerifyContext<int> param, int limit)
        {
            // Equal to the limit passes here, unlike IsLessThan.
            if (param.Value <= limit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_LessThanOrEqualTo.FormatWith(param.Name, param.Value, limit));
        }

        /// <summary>
        /// Verify that the number is greater than the specified limit.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="limit">Limit the parameter must be greater than.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<int> IsGreaterThan(this VerifyContext<int> param, int limit)
        {
            // Strict comparison, so a value equal to the limit throws.
            if (param.Value > limit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_GreaterThan.FormatWith(param.Name, param.Value, limit));
        }

        /// <summary>
        /// Verify that the number is greater than or equal to the specified limit.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="limit">Limit the parameter must be greater than or equal to.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<int> IsGreaterThanOrEqualTo(this VerifyContext<int> param, int limit)
        {
            // Equal to the limit passes.
            if (param.Value >= limit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_GreaterThanOrEqualTo.FormatWith(param.Name, param.Value, limit));
        }

        /// <summary>
        /// Verify that the number is within the specified limits.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="lowerLimit">Lower limit the parameter must be greater than or equal to.</param>
        /// <param name="upperLimit">Upper limit the parameter must be less than or equal to.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<int> IsBetween(this VerifyContext<int> param, int lowerLimit, int upperLimit)
        {
            // Both ends are inclusive; for example, 1 to 10 accepts 1 and 10 and rejects 0 and 11.
            if (lowerLimit <= param.Value && param.Value <= upperLimit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_IsWithin.FormatWith(param.Name, param.Value, lowerLimit, upperLimit));
        }
    }
}
