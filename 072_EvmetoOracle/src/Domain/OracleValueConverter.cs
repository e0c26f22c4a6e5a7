/*
 * Converts values through a wrapped ValueConverter. Null and DBNull are never passed on; both come
 * back as DBNull.Value.
 */
using Evmeto.IntegrationModule.Common;
using System;
using System.Globalization;

namespace Evmeto.Oracle.Domain
{
    public sealed class OracleValueConverter : ValueConverterBase
    {
        private readonly IValueConverter _valueConverter = new ValueConverter();

        public override object Convert(object value, Type conversionType, CultureInfo cultureInfo)
        {
            if ((value != null) && !Equals(value, DBNull.Value))
                return _valueConverter.Convert(value, conversionType, cultureInfo);

            return DBNull.Value;
        }
    }
}
