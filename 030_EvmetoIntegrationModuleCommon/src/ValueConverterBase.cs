using System;
using System.Globalization;

namespace Evmeto.IntegrationModule.Common
{
	/// <summary>
	/// Every overload ends in the abstract three-argument Convert. Where no culture is given,
	/// InvariantCulture is used.
	/// </summary>
	public abstract class ValueConverterBase : IValueConverter
	{
		/// <summary>
		/// Converts an object to the specified type, using the InvariantCulture as default.
		/// </summary>
		/// <param name="value">Object to convert.</param>
		/// <param name="conversionType">Type of object to convert the value to.</param>
		/// <returns>The converted object.</returns>
		public object Convert(object value, Type conversionType)
		{
			return Convert(value, conversionType, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts an object to the specified type, using the InvariantCulture as default.
		/// </summary>
		/// <typeparam name="T">Specifies returned object type.</typeparam>
		/// <param name="value">Object to convert.</param>
		/// <returns>The converted object.</returns>
		public T Convert<T>(object value)
		{
			// The cast throws InvalidCastException when Convert returns another type, e.g. DBNull,
			// or a bool from a SwitchParameter.
			return (T)Convert(value, typeof(T), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts an object to the specified type.
		/// </summary>
		/// <typeparam name="T">Specifies returned object type.</typeparam>
		/// <param name="value">Object to convert.</param>
		/// <param name="cultureInfo">Culture info used for conversions.</param>
		/// <returns>The converted object.</returns>
		public T Convert<T>(object value, CultureInfo cultureInfo)
		{
			return (T)Convert(value, typeof(T), cultureInfo);
		}

		/// <summary>
		/// Converts an object to the specified type, using the InvariantCulture as default.
		/// </summary>
		/// <param name="value">Object to convert.</param>
		/// <param name="conversionType">Type of object to convert the value to.</param>
		/// <param name="cultureInfo">Culture info used for conversions.</param>
		/// <param name="result">Result of the conversion</param>
		/// <returns>$true if conversion succeeded, otherwise $false.</returns>
		public bool TryConvert(object value, Type conversionType, CultureInfo cultureInfo, out object result)
		{
			// Any exception from Convert, including the cast's, counts as failure, never a
			// rethrow.
			try
			{
				result = Convert(value, conversionType, cultureInfo);
				return true;
			}
			catch (Exception)
			{
				// On failure the result is the type's default. Value types get a zero-initialized
				// instance, and Nullable types and reference types get null.
				result = conversionType.IsValueType ? Activator.CreateInstance(conversionType) : null;
				return false;
			}
		}

		/// <summary>
		/// Converts an object to the specified type, using the InvariantCulture as default.
		/// </summary>
		/// <param name="value">Object to convert.</param>
		/// <param name="conversionType">Type of object to convert the value to.</param>
		/// <param name="result">Result of the conversion</param>
		/// <returns>$true if conversion succeeded, otherwise $false.</returns>
		public bool TryConvert(object value, Type conversionType, out object result)
		{
			return TryConvert(value, conversionType, CultureInfo.InvariantCulture, out result);
		}

		/// <summary>
		/// Converts an object to the specified type.
		/// </summary>
		/// <typeparam name="T">>Specifies return object type.</typeparam>
		/// <param name="value">Object to convert.</param>
		/// <param name="cultureInfo">Culture info used for conversions.</param>
		/// <param name="result">Result of the conversion</param>
		/// <returns>$true if conversion succeeded, otherwise $false.</returns>
		public bool TryConvert<T>(object value, CultureInfo cultureInfo, out T result)
		{
			try
			{
				result = (T)Convert(value, typeof(T), cultureInfo);
				return true;
			}

			catch (Exception)
			{
				// This default matches the non-generic overload: zero for value types, null
				// otherwise.
				result = default(T);
				return false;
			}
		}

		/// <summary>
		/// Converts an object to the specified type, using the InvariantCulture as default.
		/// </summary>
		/// <typeparam name="T">Specifies return object type.</typeparam>
		/// <param name="value">Object to convert.</param>
		/// <param name="result">Result of the conversion</param>
		/// <returns>$true if conversion succeeded, otherwise $false.</returns>
		public bool TryConvert<T>(object value, out T result)
		{
			return TryConvert(value, CultureInfo.InvariantCulture, out result);
		}

		public abstract object Convert(object value, Type conversionType, CultureInfo cultureInfo);
	}
}
