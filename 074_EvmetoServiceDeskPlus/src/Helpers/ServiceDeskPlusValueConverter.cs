/*
 * Converts an input value, including PowerShell wrappers, into a requested target type. Convert
 * handles null and unwraps Nullable<T>, then DoConvert returns exact-type matches and DBNull
 * unchanged, unwraps SwitchParameter and PSObject, and sends date/time, TimeSpan, Guid, string and
 * SecureString targets to their own helpers. Any other target goes through
 * System.Convert.ChangeType when the value is IConvertible. Unsupported inputs raise a
 * ServiceDeskPlusException from InvalidConversionException, while Guid.Parse, TimeSpan.Parse and
 * ChangeType can throw their own exceptions.
 */
using System;
using System.Globalization;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Exceptions;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.ServiceDeskPlus.Helpers
{
	/// <summary>
	/// Converter for converting values to the requested types
	/// </summary>
	internal sealed class ServiceDeskPlusValueConverter : ValueConverterBase
	{
		#region Overrides

		/// <summary>
		/// Converts the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="conversionType">Type of the conversion.</param>
		/// <param name="cultureInfo">The culture information.</param>
		/// <returns>The converted object</returns>
		/// <exception cref="ArgumentNullException">Thrown if conversionType is null.</exception>
		public override object Convert(object value, Type conversionType, CultureInfo cultureInfo)
		{
			Ensure.Any.IsNotNull(conversionType, nameof(conversionType));
			// Non-null only when conversionType is Nullable<T>; for int? this is int.
			Type underlyingType = Nullable.GetUnderlyingType(conversionType);

			// Null value: conversion type must not be a non-nullable value type.
			if(value == null)
			{
				// Null for int throws, but null for int? or a reference type such as string
				// returns null.
				if(conversionType.IsValueType && underlyingType is null)
				{
					throw InvalidConversionException(value, conversionType);
				}
				return null;
			}

			// Converting to the underlying type lets a DateTime? target use the DateTime path.
			return DoConvert(value, underlyingType ?? conversionType, cultureInfo);
		}

		#endregion

		#region Helpers

		private static DateTime ConvertToDateTime(object value, IFormatProvider formatProvider)
		{
			// String is IConvertible too, so its case must stay above the IConvertible case or
			// strings would skip the format ladder below.
			switch(value)
			{
				case DateTime dt:
					return dt;

				case DateTimeOffset dto:
					// The original offset is dropped; only the UTC instant is kept.
					return dto.UtcDateTime;

				case string stringValue:
					return ConvertToDateTime(stringValue);

				case IConvertible convertibleValue:
					return convertibleValue.ToDateTime(formatProvider);
			}

			throw InvalidConversionException(value, typeof(DateTime));
		}

		/// <summary>
		/// Tries exact invariant formats in a fixed order, then a lenient parse; the first match
		/// wins. Results from "r" and "u" are marked Utc, from "s" Local.
		/// </summary>
		private static DateTime ConvertToDateTime(string value)
		{
			// Roundtrip date/time pattern
			if(DateTime.TryParseExact(value, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime date))
			{
				return date;
			}

			// Universal GMT time
			if(DateTime.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date))
			{
				return DateTime.SpecifyKind(date, DateTimeKind.Utc);
			}

			// Universal Sortable
			if(DateTime.TryParseExact(value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date))
			{
				return DateTime.SpecifyKind(date, DateTimeKind.Utc);
			}

			// Sortable local
			if(DateTime.TryParseExact(value, "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
			{
				return DateTime.SpecifyKind(date, DateTimeKind.Local);
			}

			// Anything else
			if(DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
			{
				return date;
			}

			throw InvalidConversionException(value, typeof(DateTime));
		}

		private static DateTimeOffset ConvertToDateTimeOffset(object value)
		{
			switch(value)
			{
				case DateTimeOffset dto:
					return dto;

				case DateTime dt:
					// The offset follows dt.Kind: Utc gives a zero offset, Local or Unspecified
					// gives the machine's local offset.
					return new DateTimeOffset(dt);

				case string stringValue:
					return ConvertToDateTimeOffset(stringValue);
			}

			throw InvalidConversionException(value, typeof(DateTimeOffset));
		}

		private static DateTimeOffset ConvertToDateTimeOffset(string value)
		{
			if(DateTimeOffset.TryParseExact(value, "K", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTimeOffset offset))
			{
				return offset;
			}

			if(DateTimeOffset.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out offset))
			{
				return offset;
			}

			if(DateTimeOffset.TryParseExact(value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out offset))
			{
				return offset;
			}

			if(DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out offset))
			{
				return offset;
			}

			throw InvalidConversionException(value, typeof(DateTimeOffset));
		}

		private static Guid ConvertToGuid(object value)
		{
			// A Guid input never reaches here, since DoConvert returns exact-type matches first.
			if(!(value is string stringValue))
			{
				throw InvalidConversionException(value, typeof(Guid));
			}

			return Guid.Parse(stringValue);
		}

		private static System.Security.SecureString ConvertToSecureString(object value)
		{
			// Non-string input yields an empty SecureString instead of an error.
			if(!(value is string stringValue))
			{
				return new System.Security.SecureString();
			}

			return stringValue.ToSecureString();
		}

		private static string ConvertToString(object value)
		{
			if(value is System.Security.SecureString ss)
			{
				return ss.ToUnsecureString();
			}

			// Uses the value's own ToString, so the supplied culture is not applied.
			return value.ToString();
		}

		private static TimeSpan ConvertToTimeSpan(object value, IFormatProvider formatProvider)
		{
			switch(value)
			{
				case TimeSpan ts:
					return ts;

				case string stringValue:
					return TimeSpan.Parse(stringValue, formatProvider);

				case IConvertible ic:
					// Numbers are read as ticks: 10000000 becomes one second.
					return new TimeSpan(System.Convert.ToInt64(ic));
			}

			throw InvalidConversionException(value, typeof(TimeSpan));
		}

		private static object DoConvert(object value, Type conversionType, IFormatProvider cultureInfo)
		{
			// Also covers the unwrapped Nullable target, so a DateTime value for DateTime? returns
			// here.
			if(value.GetType() == conversionType)
			{
				return value;
			}

			// DBNull is passed through whatever the target type is.
			if(value == DBNull.Value)
			{
				return value;
			}

			switch(value)
			{
				case SwitchParameter sw:
					// Returns a bool regardless of conversionType.
					return sw.ToBool();

				case PSObject pso:
				{
					if(pso.BaseObject != null)
					{
						// Unwrapped values continue to the type dispatch below; a PSObject with a
						// null base object stays wrapped.
						value = pso.BaseObject;
					}
					break;
				}
			}

			if(conversionType == typeof(DateTimeOffset))
			{
				return ConvertToDateTimeOffset(value).TrimMilliseconds();
			}

			if(conversionType == typeof(DateTime))
			{
				return ConvertToDateTime(value, cultureInfo).TrimMilliseconds();
			}

			if(conversionType == typeof(TimeSpan))
			{
				return ConvertToTimeSpan(value, cultureInfo);
			}

			if(conversionType == typeof(Guid))
			{
				return ConvertToGuid(value);
			}

			if(conversionType == typeof(string))
			{
				return ConvertToString(value);
			}

			if(conversionType == typeof(System.Security.SecureString))
			{
				return ConvertToSecureString(value);
			}

			// Anything not handled above must implement IConvertible; ChangeType uses the given
			// provider.
			if(value is IConvertible ic)
			{
				// For example "42" to int parses using the supplied culture.
				return System.Convert.ChangeType(ic, conversionType, cultureInfo);
			}

			throw InvalidConversionException(value, conversionType);
		}

		private static ServiceDeskPlusException InvalidConversionException(object value, Type conversionType)
		{
			// A null value appears as the word null in the message.
			return new ServiceDeskPlusException($"Unable to convert '{value ?? "null"}' to {conversionType.Name}");
		}

		#endregion
	}
}
