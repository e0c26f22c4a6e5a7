using System.Globalization;
using System.Text.RegularExpressions;

namespace Evmeto.HaloItsm.Internal
{
    /// <summary>
    /// Adds string extension methods.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Converts a string into its camel case equivalent.
        /// </summary>
        /// <param name="inputValue">The value to convert.</param>
        /// <returns>A camel cased string.</returns>
        public static string ToCamelCase(this string inputValue)
        {
            // Runs before title casing so a label such as "Date & Time Logged" ends up as
            // "DateLogged" and not "DateAndTimeLogged".
            var result = Regex.Replace(inputValue, @"Date\s*&\s*Time", "Date");
            result = Regex.Replace(result, @"[()[\]]", string.Empty);
            // Title casing runs before the final strip, so spaces still separate words; "due date"
            // becomes "DueDate".
            result = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(result);
            result = result.Replace("Date/Time", "Date");
            result = result.Replace("&", "And");

            // The range A-z also spans the punctuation characters between 'Z' and 'a', so those
            // are kept.
            return Regex.Replace(result, @"[^a-zA-z0-9_-]", string.Empty);
        }
    }
}
