using System;
using System.Globalization;

namespace Evmeto.IntegrationModule.Common
{
	/// <summary>
	/// Converts script values to the types a module works with; ValueConverterBase implements it.
	/// </summary>
	public interface IValueConverter
	{
		object Convert(object value, Type conversionType);

		object Convert(object value, Type conversionType, CultureInfo cultureInfo);

		T Convert<T>(object value);

		T Convert<T>(object value, CultureInfo cultureInfo);
	}
}
