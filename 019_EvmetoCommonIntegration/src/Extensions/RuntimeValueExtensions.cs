using System;
using System.Globalization;
using System.Text;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.Common.Integration.Activity.Request;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Extensions
{
    /// <summary>
    /// Extension methods for IRuntimeValue
    /// </summary>
    public static class RuntimeValueExtensions
    {
        /// <summary>
        /// Convert an object to a RuntimeValue, to enable easier passing values into unit tests.
        /// </summary>
        /// <param name="source">An object.</param>
        /// <returns>A runtime value.</returns>
        public static IRuntimeValue AsRuntimeValue(this object source)
        {
            // A null input is mapped to the shared null instance, so callers never receive a null
            // IRuntimeValue.
            return source == null 
                ? NullRuntimeValue.Instance 
                : new RuntimeValue(source);
        }

        /// <summary>
        /// Indicates whether the specifed value is null or an empty string.
        /// </summary>
        /// <param name="source">The value to test.</param>
        /// <returns>true if the value parameter is null or an empty string; false otherwise.</returns>
        public static bool IsNullOrEmpty(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The test is made on the string form, so a value whose AsString is "" counts as
            // empty.
            return string.IsNullOrEmpty(source.AsString());
        }

        /// <summary>
        /// Indicates whether a specified String is null, empty, or consists only of white-space characters.
        /// </summary>
        /// <param name="source">The value to test.</param>
        /// <returns>true if the value parameter is null or an String.Empty string, or if value consists exclusively of white-space  characters.</returns>
        public static bool IsNullOrWhiteSpace(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return string.IsNullOrWhiteSpace(source.AsString());
        }

        /// <summary>
        /// Determines whether the runtime value can be converted into a boolean value.
        /// </summary>
        /// <param name="source">The value to test.</param>
        /// <returns>True if the runtime value conforms to the format for a boolean value; false otherwise.</returns>
        public static bool IsBool(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // bool.TryParse accepts only "true" or "false" (case-insensitive, surrounding
            // whitespace allowed), not "1" or "yes".
            return bool.TryParse(source.AsString(), out bool _);
        }

        /// <summary>
        /// Determines whether the runtime value can be converted into an integer value.
        /// </summary>
        /// <param name="source">The value to test.</param>
        /// <returns>True if the runtime value conforms to the format for an integer value; false otherwise.</returns>
        public static bool IsInteger(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // TryParse uses the current culture here; values outside the Int32 range return false.
            return int.TryParse(source.AsString(), out int _);
        }

        /// <summary>
        /// Determines whether the runtime value can be converted into a decimal value.
        /// </summary>
        /// <param name="source">The value to test.</param>
        /// <returns>True if the runtime value conforms to the format for a decimal value; false otherwise.</returns>
        public static bool IsDecimal(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // This uses the current culture, so the decimal separator depends on the host's
            // regional settings.
            return decimal.TryParse(source.AsString(), out decimal _);
        }

        /// <summary>
        /// Determines whether the runtime value can be converted into a double-precision floating point value.
        /// </summary>
        /// <param name="source">The value to test.</param>
        /// <returns>True if the runtime value conforms to the format for a double value; false otherwise.</returns>
        public static bool IsDouble(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The current culture applies here too, so for example "1,5" can pass on some hosts
            // and fail on others.
            return double.TryParse(source.AsString(), out double _);
        }

        /// <summary>
        /// Determines whether the value can be converted into a DateTime value.
        /// </summary>
        /// <param name="source">The value to test.</param>
        /// <returns>True if the runtime value conforms to the format for DateTime value.</returns>
        public static bool IsDateTime(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // This is the same exact pattern that ToOrchestratorString writes, so values written
            // by it pass here.
            return DateTime.TryParseExact(source.AsString(), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime _);
        }

        /// <summary>
        /// Convert a system value into a nullable equivalent .
        /// </summary>
        /// <typeparam name="T">The type that the conversion should take place against.</typeparam>
        /// <param name="source">The value to test.</param>
        /// <returns>The value as a nullable type of the specified type.</returns>
        public static T? AsNullable<T>(this IRuntimeValue source) where T : struct
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Empty or null gives null instead of a conversion error; any other text is converted
            // by As<T>.
            return source.IsNullOrEmpty() ? (T?)null : source.As<T>();
        }

        /// <summary>
        /// Convert a system value to a Unix timestamps (seconds since the Unix epoch)
        /// </summary>
        /// <param name="source">The value to test.</param>
        /// <returns>Value as a Unix timestamp.</returns>
        public static long AsUnixTimestamp(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The seconds are computed from the DateTime returned by AsDateTime.
            return source.AsDateTime().ToUnixTime();
        }

        /// <summary>
        /// Converts the specified string representation of a time interval to its 'TimeSpan' equivalent using the invariant culture.
        /// </summary>
        /// <param name="source">The string representation of a time interval.</param>
        /// <returns>A System.TimeSpan equivalent to the time interval contained in input.</returns>
        public static TimeSpan AsTimeSpan(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // With the invariant culture, "01:30:00" parses as 1.5 hours; text that cannot be
            // parsed throws FormatException.
            return TimeSpan.Parse(source.AsString(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Retrieves the value and converts it to a base 64-encoded string.
        /// </summary>
        /// <param name="source">Source runtime value to get base-64 encoded value.</param>
        /// <returns>The value as a base 64 string.</returns>
        public static string AsBase64String(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Empty input returns null, not an empty string.
            if (source.IsNullOrEmpty())
            {
                return null;
            }

            // UTF-8 encoding keeps non-ASCII characters, and ASCII-only text gives the same
            // bytes as before.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(source.AsString()));
        }
    }
}
