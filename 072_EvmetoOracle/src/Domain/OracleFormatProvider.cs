/*
 * Format provider whose custom formatter renders values as literal text. Null and booleans become
 * $null, $true and $false, and dates become ISO 8601 round-trip text in single quotes. Numbers use
 * invariant culture, and anything else becomes a single-quoted string.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Globalization;

namespace Evmeto.Oracle.Domain
{
    public class OracleFormatProvider : IFormatProvider
    {
        #region IFormatProvider Members

        public object GetFormat(Type formatType)
        {
            // Only requests for ICustomFormatter get the shared formatter; returning null for
            // other types leaves formatting to its defaults.
            if (formatType != typeof(ICustomFormatter))
                return null;

            return _formatter;
        }

        #endregion

        #region Fields
        public const string TrueString = "$true";
        public const string FalseString = "$false";
        public const string NullString = "$null";
        #endregion

        // Our Formatter, bringing everything together
        private readonly ICustomFormatter _formatter = new Formatter();

        private class Formatter : ICustomFormatter
        {
            #region ICustomFormatter Members

            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                    return NullString;

                var type = arg.GetType();

                // bool
                if (type == typeof(bool))
                    return (bool)arg ? TrueString : FalseString;

                // Date
                if (type == typeof(DateTime))
                    return "'" + ((DateTime)arg).ToString("o", CultureInfo.InvariantCulture) + "'";

                if (type == typeof(DateTimeOffset))
                    return "'" + ((DateTimeOffset)arg).ToString("o", CultureInfo.InvariantCulture) + "'";

                var value = arg.ToString();

                // Decimal is tested before the general numeric check so that it alone gets the
                // suffix step: 1.5m gives "1.5" before EnsureEndsWith("D") is applied.
                if (type == typeof(decimal))
                    return Convert.ToString(arg, CultureInfo.InvariantCulture).EnsureEndsWith("D");

                // Other numeric types use invariant culture, so 1.5 stays "1.5" even under a
                // culture that writes a decimal comma.
                if (type.IsNumeric())
                    return Convert.ToString(arg, CultureInfo.InvariantCulture);

                return value.ToSingleQuotedString();
            }

            #endregion
        }
    }
}
