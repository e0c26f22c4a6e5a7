using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Exception;

namespace Evmeto.Common.Integration.Verify
{
    /// <summary>
    /// Extension methods for verifying double values.
    /// </summary>
    public static class VerifyDoubleExtensions
    {
        /// <summary>
        /// Verify that the number is less than the specified limit.
        /// </summary>
        /// <param name="param">Parameter.</param>
        /// <param name="limit">Limit the parameter must be less than.</param>
        /// <returns>The supplied parameter.</returns>
        public static VerifyContext<double> IsLessThan(this VerifyContext<double> param, double limit)
        {
            // NaN compares false with everything, so a NaN value always throws here.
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
        public static VerifyContext<double> IsLessThanOrEqualTo(this VerifyContext<double> param, double limit)
        {
            // Equal to the limit passes; NaN fails.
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
        public static VerifyContext<double> IsGreaterThan(this VerifyContext<double> param, double limit)
        {
            // Strict comparison, so a value equal to the limit throws; NaN also fails.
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
        public static VerifyContext<double> IsGreaterThanOrEqualTo(this VerifyContext<double> param, double limit)
        {
            // Equal to the limit passes; NaN fails.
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
        public static VerifyContext<double> IsBetween(this VerifyContext<double> param, double lowerLimit, double upperLimit)
        {
            // Both ends are inclusive, and NaN fails both comparisons, so it is rejected.
            if (lowerLimit <= param.Value && param.Value <= upperLimit)
            {
                return param;
            }

            throw new RunbookException(ExceptionMessages.Verify_IsWithin.FormatWith(param.Name, param.Value, lowerLimit, upperLimit));
        }
    }
}
