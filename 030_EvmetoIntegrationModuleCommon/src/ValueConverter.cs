/*
 * Converts values, often PowerShell wrappers, to a requested .NET type. Convert first handles null
 * and Nullable<T>, returns values already of the exact target type and DBNull unchanged, and
 * unwraps SwitchParameter and PSObject. It then dispatches on the target type to helpers for
 * DateTimeOffset, DateTime, TimeSpan, Guid, string and SecureString, and otherwise falls back to
 * ChangeType for IConvertible values. The helpers throw FormatException on input they cannot read,
 * and the base class wraps this method with invariant-culture and Try overloads.
 */
using System;
using System.Globalization;
using System.Management.Automation;
using System.Security;
using Evmeto.IntegrationModule.Common.Extensions;
using DateTimeStyles = System.Globalization.DateTimeStyles;
using Array = System.Array;
using SwitchParameter = System.Management.Automation.SwitchParameter;

namespace Evmeto.IntegrationModule.Common
{
	public sealed class ValueConverter : ValueConverterBase
	{
		public ValueConverter()
		{
		}

		public override object Convert(object value, Type conversionType, CultureInfo cultureInfo)
		{
			if (conversionType == null)
			{
				throw new ArgumentNullException(nameof(conversionType));
			}

			// This is non-null only for Nullable<T>; for int? it yields int.
			var nullableType = Nullable.GetUnderlyingType(conversionType);

			// Shortcut for null values
			if (value == null)
			{
				// Null converted to int throws, while null converted to int? or to string returns
				// null.
				if (conversionType.IsValueType && nullableType == null)
				{
					throw new InvalidCastException("Cannot convert $null to an instance of " + conversionType.FullName);
				}

				return null;
			}

			if (nullableType != null)
			{
				// This recursion and the PSObject one below pass cultureInfo on.
				return Convert(value, nullableType, cultureInfo);
			}

			// Only an exact runtime type match returns early; a derived type continues down the
			// chain.
			if (value.GetType() == conversionType)
			{
				return value;
			}

			// DBNull is returned as is, whatever type was asked for.
			if (value == DBNull.Value)
			{
				return value;
			}

			// A SwitchParameter always comes back as a bool, whatever the target type.
			if (value is SwitchParameter switchParameter)
			{
				return switchParameter.ToBool();
			}

			// PSObjects are unwrapped and converted again, except a PSCustomObject bound for
			// DateTimeOffset, which falls through so ConvertToDateTimeOffset can read its Offset
			// and Ticks properties.
			if (value is PSObject psObject && psObject.BaseObject != null
				&& !(conversionType == typeof(DateTimeOffset) && psObject.BaseObject is PSCustomObject))
			{
				return Convert(psObject.BaseObject, conversionType, cultureInfo);
			}

			// These target-type checks run before the IConvertible fallback, so a string bound for
			// DateTime goes through the format list below rather than ChangeType.
			if (conversionType == typeof(DateTimeOffset))
			{
				return ConvertToDateTimeOffset(value);
			}

			if (conversionType == typeof(DateTime))
			{
				return ConvertToDateTime(value, cultureInfo);
			}

            if (conversionType == typeof(TimeSpan))
			{
				return ConvertToTimeSpan(value, cultureInfo);
			}

            if (conversionType == typeof(Guid))
			{
				return ConvertToGuid(value);
			}

            if (conversionType == typeof(string))
			{
                return ConvertToString(value);
            }

            if (conversionType == typeof (SecureString))
            {
                return ConvertToSecureString(value);
            }

			// ChangeType uses the given culture. It can throw
			// InvalidCastException, FormatException or OverflowException.
			if (value is IConvertible convertibleValue)
			{
				return System.Convert.ChangeType(convertibleValue, conversionType, cultureInfo);
			}

			throw new InvalidCastException("Cannot convert " + value.GetType().FullName + " to an instance of " + conversionType.FullName + ".");
		}

		/// <summary>
		/// A SecureString is turned back into plain text; any other value uses its ToString.
		/// </summary>
		private static string ConvertToString(object value)
        {
            if (value is SecureString secureString)
            {
                return secureString.ToUnsecureString();
            }

            return value.ToString();
		}

        private static SecureString ConvertToSecureString(object value)
        {
            // A non-string value yields an empty SecureString rather than an error.
            return (value as string)?.ToSecureString() ?? new SecureString();
        }

        private DateTime ConvertToDateTime(object value, IFormatProvider formatProvider)
		{
			switch (value)
			{
				case DateTime dateTime:
					return dateTime;

				case DateTimeOffset dateTimeOffset:
					// This keeps the clock time as an Unspecified DateTime and drops the offset.
					return dateTimeOffset.DateTime;

				case string str:
					return ConvertToDateTime(str);
                    
                // For most numeric types ToDateTime throws InvalidCastException.
                case IConvertible convertibleValue:
					return convertibleValue.ToDateTime(formatProvider);

				default:
					throw new FormatException($"Unable to convert '{value}' to System.DateTime");
			}
		}

		/// <summary>
		/// Formats are tried in order, and the first match wins: "o" keeps the parsed Kind, "r" and
		/// "u" are forced to Utc, "s" is left Unspecified, and a general invariant-culture parse
		/// comes last.
		/// </summary>
		private static DateTime ConvertToDateTime(string value)
		{
			if (DateTime.TryParseExact(value, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime dateTime))
			{
				return dateTime;
			}

			if (DateTime.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dateTime))
			{
				return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
			}

			if (DateTime.TryParseExact(value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dateTime))
			{
				return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
			}

			if (DateTime.TryParseExact(value, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
			{
				return DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
			}

			if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
			{
				return dateTime;
			}

			throw new FormatException("Unable to convert '" + value + "' to System.DateTime");
		}

		/// <summary>
		/// Only strings are parsed here, because a Guid value already returned at the exact-type
		/// check; Guid.Parse throws FormatException on bad text.
		/// </summary>
		private static Guid ConvertToGuid(object value)
		{
			if (!(value is string stringValue))
			{
				throw new FormatException($"Unable to convert '{value}' to a System.Guid");
			}

			return Guid.Parse(stringValue);
		}

		private static TimeSpan ConvertToTimeSpan(object value, IFormatProvider formatProvider)
		{
			switch (value)
			{
				case TimeSpan timeSpan:
					return timeSpan;

				case string str:
					// The culture applies to the text, such as "01:30:00" for ninety minutes.
					return TimeSpan.Parse(str, formatProvider);

				case IConvertible convertibleValue:
					// A number is taken as ticks, so 10000000 becomes one second.
					return new TimeSpan(System.Convert.ToInt64(convertibleValue));

				default:
					throw new FormatException($"Unable to convert '{value}' to System.TimeSpan");
			}
		}

        private DateTimeOffset ConvertToDateTimeOffset( object value )
        {
            switch( value )
            {
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset;

                case DateTime dateTime:
                    // The cast gives a Utc DateTime a zero offset and a Local or Unspecified one
                    // the local offset.
                    return ( DateTimeOffset ) dateTime;

                case string str:
                    return ConvertToDateTimeOffset( str );

                case PSObject pso:
                    // The PSObject must carry a TimeSpan Offset and a long Ticks, since both are
                    // cast directly; the ticks are read as clock time at that offset.
                    var offset = ( TimeSpan )pso.Properties["Offset"].Value;
                    return new DateTimeOffset( new DateTime( ( long )pso.Properties["Ticks"].Value ), offset );

                default:
                    throw new FormatException( $"Unable to convert '{value}' to System.DateTimeOffset" );
            }
        }

        /// <summary>
        /// This follows the same order as the DateTime parser, but the "s" format and the general
        /// parse assume UTC, so text without an offset gets +00:00.
        /// </summary>
        private static DateTimeOffset ConvertToDateTimeOffset(string value)
        {
            if (DateTimeOffset.TryParseExact(value, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTimeOffset dateTimeOffset))
            {
                return dateTimeOffset;
            }

            if (DateTimeOffset.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dateTimeOffset))
            {
                return dateTimeOffset;
            }

            if (DateTimeOffset.TryParseExact(value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dateTimeOffset))
            {
                return dateTimeOffset;
            }

            if (DateTimeOffset.TryParseExact(value, "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTimeOffset))
            {
                return dateTimeOffset;
            }

            if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTimeOffset))
            {
                return dateTimeOffset;
            }

			throw new FormatException("Unable to convert '" + value + "' to System.DateTimeOffset");
		}
	}
}
