/*
 * Turns .NET values into PowerShell literal text for composite formatting. GetFormat hands out one
 * shared Formatter when asked for ICustomFormatter, and its Format method switches on the
 * argument's runtime type and ignores the format string it receives. Booleans and null become
 * PowerShell variables, dates and time spans become single-quoted text, numbers get PowerShell
 * type suffixes where needed, and strings and chars are single-quoted through
 * ToSingleQuotedString.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationModule.Common.Extensions;
using Boolean = System.Boolean;
using Byte = System.Byte;
using Char = System.Char;
using DateTime = System.DateTime;
using DateTimeOffset = System.DateTimeOffset;
using Decimal = System.Decimal;
using Double = System.Double;
using Int16 = System.Int16;
using Int32 = System.Int32;
using Int64 = System.Int64;
using SByte = System.SByte;
using Single = System.Single;
using String = System.String;
using UInt16 = System.UInt16;
using UInt32 = System.UInt32;
using UInt64 = System.UInt64;

namespace Evmeto.IntegrationModule.Common
{
    public class PowerShellFormatProvider : IFormatProvider
    {
        /// <summary>
        /// These are PowerShell's automatic variables for true, false and null, emitted instead of
        /// the .NET words.
        /// </summary>
        public const string TrueString = "$true";
        public const string FalseString = "$false";
        public const string NullString = "$null";

        #region Nested Classes

        private class Formatter : ICustomFormatter
        {
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                // The null case comes first because the type patterns below never match null.
                switch (arg)
                {
                    case null:
                        return NullString;

                    case Boolean boolean:
                        return boolean ? TrueString : FalseString;

                    // The "O" round-trip format writes a trailing Z for Utc, an offset for Local
                    // and nothing for Unspecified, so the Kind survives in the text.
                    case DateTime dateTime:
                        return dateTime.Kind == DateTimeKind.Utc 
                            ? $"'{dateTime:O}'" 
                            : $"'{dateTime:O}'";

                    case DateTimeOffset dateTimeOffset:
                        return $"'{dateTimeOffset:O}'";

                    // "D" is the PowerShell decimal literal suffix, and "G" keeps the scale, so
                    // 1.50m renders as 1.50D.
                    case Decimal @decimal:
                        return @decimal.ToString("G", CultureInfo.InvariantCulture) + "D";

                    // "R" with the invariant culture gives digits that parse back to the same
                    // value and always uses '.' as the separator, whatever the thread culture.
                    case Double @double:
                        return @double.ToString("R", CultureInfo.InvariantCulture);

                    case Single single:
                        return single.ToString("R", CultureInfo.InvariantCulture);

                    // The integer cases use interpolation, so they are formatted with the current
                    // thread culture rather than the invariant one.
                    case Byte @byte:
                        return $"{@byte:G}";

                    case SByte sByte:
                        return $"{sByte:G}";

                    case Int16 int16:
                        return $"{int16:G}";

                    case Int32 int32:
                        return $"{int32:G}";

                    // The "L" suffix makes PowerShell read the literal back as Int64; Int32 and
                    // smaller types carry no suffix.
                    case Int64 int64:
                        return $"{int64:G}L";

                    case UInt16 uInt16:
                        return $"{uInt16:G}";

                    case UInt32 uInt32:
                        return $"{uInt32:G}";

                    case UInt64 uInt64:
                        return $"{uInt64:G}";

                    // The "c" format is the invariant constant form, so one day and two hours
                    // renders as '1.02:00:00'.
                    case TimeSpan timeSpan:
                        return $"'{timeSpan:c}'";

                    // A char is written as a one-character quoted string, and the ?? falls back to
                    // empty text if the quoting returns null.
                    case Char character:
                        return character.ToString().ToSingleQuotedString() ?? "";

                    case String str:
                        return str.ToSingleQuotedString() ?? "";

                    // Any other type, such as an enum or Guid, falls back to its unquoted
                    // ToString.
                    default:
                        return arg.ToString();
                }
            }

            /// <summary>
            /// These parsers use the invariant culture, with NumberStyles.Float for floating types
            /// and NumberStyles.Integer for integral ones.
            /// </summary>
            private static bool TryParse( string value, out float result ) => 
                Single.TryParse( value, NumberStyles.Float, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out double result ) => 
                Double.TryParse( value, NumberStyles.Float, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out decimal result ) => 
                Decimal.TryParse( value, NumberStyles.Float, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out byte result ) => 
                Byte.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out sbyte result ) => 
                SByte.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out ushort result ) => 
                UInt16.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out uint result ) => 
                UInt32.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out ulong result ) => UInt64.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out short result ) => 
                Int16.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out int result ) => 
                Int32.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result );

            private static bool TryParse( string value, out long result ) => 
                Int64.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result );
        }

        #endregion

        /// <summary>
        /// Formatter holds no state, so one instance per provider is enough.
        /// </summary>
        private readonly ICustomFormatter _formatter = new Formatter();

        #region Interface Implementations

        /// <summary>
        /// Returning null for any other type lets the formatting runtime use its default behaviour.
        /// </summary>
        public object GetFormat(Type formatType) =>
            formatType == typeof(ICustomFormatter) ? _formatter : null;

        #endregion
    }
}
