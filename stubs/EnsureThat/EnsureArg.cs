// Stand-in for the Ensure.That library: the static EnsureArg checks the parts call. Each throws on
// failure and otherwise returns the checked value.
using System;

namespace EnsureThat
{
    public static class EnsureArg
    {
        public static T IsNotNull<T>(T value, string paramName = null)
        {
            return Ensure.Any.IsNotNull(value, paramName);
        }

        public static string IsNotNullOrEmpty(string value, string paramName = null)
        {
            return Ensure.String.IsNotNullOrEmpty(value, paramName);
        }

        public static string IsNotNullOrWhiteSpace(string value, string paramName = null)
        {
            Ensure.String.IsNotNull(value, paramName);
            return Ensure.String.IsNotEmptyOrWhiteSpace(value, paramName);
        }

        public static T IsGt<T>(T value, T limit, string paramName = null) where T : IComparable<T>
        {
            if (value.CompareTo(limit) <= 0)
            {
                throw new ArgumentOutOfRangeException(paramName, value, $"Value {value} must be greater than {limit}.");
            }

            return value;
        }

        public static T IsGte<T>(T value, T limit, string paramName = null) where T : IComparable<T>
        {
            if (value.CompareTo(limit) < 0)
            {
                throw new ArgumentOutOfRangeException(paramName, value, $"Value {value} must be greater than or equal to {limit}.");
            }

            return value;
        }
    }
}
