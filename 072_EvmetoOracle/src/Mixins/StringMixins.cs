using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Data;
using System.Globalization;
using System.Management.Automation;

namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Extensions to the String object
    /// </summary>
    public static class StringMixins
    {
        /// <summary>
        /// Escape column values to make it safe for queries with wild cards
        /// </summary>
        /// <param name="source">The source.</param>
        public static string EscapeWildcards(this string source)
        {
            // A null source throws here, so the null-conditional operator below never sees null.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The backslash must be doubled first; otherwise the backslashes added before '_' and
            // '%' would be doubled again. For example "a_b%" becomes "a\_b\%". The result must be
            // used with ESCAPE '\'.
            return source?.Replace("\\", "\\\\").Replace("_", "\\_").Replace("%", "\\%");

        }

        /// <summary>
        /// Determines whether the specified source is escape required.
        /// </summary>
        /// <param name="source">The source.</param>
        public static bool IsEscapeRequired(this string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Checks the same three characters that EscapeWildcards rewrites, so both methods must
            // change together.
            return source.IndexOfAny(new char[] { '\\', '_', '%' }) != -1 ? true : false;

        }


        /// <summary>
        /// Encloses a string value with double quotes shuch that Oracle case sensitive names are escaped.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A string enclosed in double quotes</returns>
        public static string EncloseInDoubleQuotes(this string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Name cannot be NULL or empty");
            }

            // An already quoted name is returned unchanged, so calling this twice never adds a
            // second pair of quotes. Inner quotes are not doubled.
            if (value.StartsWith("\"") && value.EndsWith("\""))
            {
                return value;
            }

            return "\"" + value + "\"";
        }

        /// <summary>
        /// Encloses a string value between the specified character
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="c">The character</param>
        public static string EncloseWith(this string value, char c)
        {
            // For example "abc" with '\'' gives 'abc'. The value is not escaped, so an enclosing
            // character inside it is kept as is.
            return String.Format(CultureInfo.InvariantCulture, "{0}{1}{0}", c, value);
        }

        /// <summary>
        /// Compares an object to the string "null"
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>true if the value is null.</returns>
        /// <remarks>Nulls may be explicitly specified by the caller, and we need
        /// to handle this with all data types (including nullable and non-nullable fields)</remarks>
        public static bool IsNullValue(this object value)
        {
            // Null, an empty string and the text "NULL" in any letter case all count as null.
            // Other objects, such as DBNull, return false.
            if (value == null)
            {
                return true;
            }

            var s = value as string;
            if (s != null)
            {
                return s.Length == 0
                    || s.Equals("NULL", StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Converts to an object to a .NET type
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="value">The value</param>
        /// <returns>A .NET type</returns>
        public static T As<T>(this object value)
        {
            // The cast throws InvalidCastException when As returns DBNull instead of a T.
            return (T)As(value, typeof(T));
        }

        /// <summary>
        /// Converts to an object to a .NET type
        /// </summary>
        /// <param name="value">The object</param>
        /// <param name="type">The type</param>
        /// <returns>A .NET object</returns>
        /// <exception cref="ArgumentException">type</exception>
        public static object As(this object value, Type type)
        {
            // Null and DBNull both become DBNull.Value so the result can be bound directly as a
            // database parameter.
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value;
            }

            if (value.GetType() == type)
            {
                return value;
            }

            if (value.GetType() == typeof(PSObject))
            {
                object convertedValue;

                // PowerShell conversion rules are used for wrapped script values before any of the
                // checks below.
                if (LanguagePrimitives.TryConvertTo(value, type, out convertedValue))
                {
                    return convertedValue;
                }

                // An ArgumentException is thrown when the wrapped value cannot be converted.
                throw new ArgumentException(
                    string.Format("Unable to convert value '{0}' with type {1} to type {2}",
                        value, value.GetType(), type));
            }

            if (type == typeof(string))
            {
                return value.ToString();
            }

            // An empty text form gives the type default, for example 0 for int or null for a
            // reference type, instead of a parse error.
            if (value.ToString().IsNullOrEmpty())
            {
                return type.GetDefault();
            }

            if (type == typeof(DateTime))
            {
                return AsDateTime(value.ToString());
            }

            if (type == typeof(Guid))
            {
                return AsGuid(value.ToString());
            }

            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                // Convert.ChangeType uses the invariant culture, as the date parsing above does.
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            throw new ArgumentException(
                string.Format("Unable to parse value '{0}' with type {1}",
                    value, value.GetType()));
        }

        /// <summary>
        /// Converts a string to a timespan.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <exception cref="System.FormatException">String was not recognized as a valid Time or DateTime</exception>
        public static TimeSpan AsTimeSpan(this string source)
        {
            TimeSpan time;

            // TimeSpan parsing is tried first, so "10:30" is read as a duration; the time of day
            // of a full date and time is used only when that fails.
            if (TimeSpan.TryParse(source, out time))
            {
                return time;
            }

            DateTime datetime;

            if (DateTime.TryParse(source, CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime))
            {
                return datetime.TimeOfDay;
            }

            throw new FormatException("String was not recognized as a valid Time or DateTime");
        }

        /// <summary>
        /// Converts a string to a DateTimeOffset.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <exception cref="System.FormatException">String was not recognized as a valid DateTimeOffset</exception>
        public static DateTimeOffset AsDateTimeOffset(this string source)
        {
            DateTimeOffset dateTimeOffset;

            if (DateTimeOffset.TryParse(source, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeOffset))
            {
                return dateTimeOffset;
            }

            throw new FormatException("String was not recognized as a valid DateTimeOffset");
        }

        /// <summary>
        /// Converts a string to a DateTime.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <exception cref="System.FormatException">String was not recognized as a valid Date or DateTime</exception>
        public static DateTime AsDate(this string source)
        {
            DateTime datetime;

            // The text is treated as UTC and kept in UTC before the time part is dropped, so the
            // date does not shift with the local time zone.
            if (DateTime.TryParse(source, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out datetime))
            {
                return datetime.Date;
            }

            throw new FormatException("String was not recognized as a valid Date or DateTime");
        }

        /// <summary>
        /// Converts a string to a DateTime.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <exception cref="System.FormatException">String was not recognized as a valid Date or DateTime</exception>
        public static DateTime AsDateTime(this string source)
        {
            DateTime datetime;

            if (DateTime.TryParse(source, CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime))
            {
                return datetime;
            }

            throw new FormatException("String was not recognized as a valid Date or DateTime");
        }

        /// <summary>
        /// Converts a string to a GUID.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A GUID</returns>
        public static Guid AsGuid(this string value)
        {
            // Throws FormatException for text that is not a GUID and ArgumentNullException for
            // null.
            return new Guid(value);
        }

        /// <summary>
        /// Parses the stored procedure parameter diretion.
        /// </summary>
        /// <param name="value">The value.</param>
        public static ParameterDirection ParseParameterDirection(this string value)
        {
            // The match is exact and case sensitive: "in" or "IN OUT " with a trailing space
            // throws.
            switch (value)
            {
                case "IN": 
                    return ParameterDirection.Input;
                case "OUT":
                    return ParameterDirection.Output;
                case "IN OUT":
                    return ParameterDirection.InputOutput;
                default:
                    throw new ArgumentException("Failed to parse parameter direction.");
            }
        }


    }
}
