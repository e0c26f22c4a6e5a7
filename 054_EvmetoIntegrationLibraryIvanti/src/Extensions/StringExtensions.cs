/*
 * Small string predicates that can be chained on a string value, mostly thin wrappers over
 * framework calls.
 */
using System;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Ivanti.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// IndexOf returns -1 only when the value is absent, so an empty comparisonValue counts as
        /// contained. Case and culture rules come from comparisonType.
        /// </summary>
        public static bool Contains(this string inputValue, string comparisonValue, StringComparison comparisonType)
        {
            return (inputValue.IndexOf(comparisonValue, comparisonType) != -1);
        }

        public static bool IsNotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Parses with the current culture, so the result can depend on the machine's settings; a
        /// null or empty string returns false rather than throwing.
        /// </summary>
        public static bool IsNumeric(this string value)
        {
            double retNum;
            return double.TryParse(value, out retNum);
        }

        /// <summary>
        /// Empty counts as not alphanumeric. Otherwise every character must be a Unicode letter or
        /// digit, so a single space or punctuation mark fails.
        /// </summary>
        public static bool IsAlphanumeric(this string value)
        {
            if (value.IsNullOrEmpty())
            {
                return false;
            }

            return value.ToCharArray().All(char.IsLetterOrDigit);
        }
    }
}
