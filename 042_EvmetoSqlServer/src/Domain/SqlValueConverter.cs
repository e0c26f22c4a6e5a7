namespace Evmeto.SqlServer.Domain
{
    using System;
    using System.Globalization;
    using Evmeto.IntegrationModule.Common;

    /// <summary>
    /// Converts PowerShell values to column and parameter types as the module's converter does,
    /// with null written as DBNull, the database's null.
    /// </summary>
    public sealed class SqlValueConverter : ValueConverterBase
    {
        private static readonly ValueConverter Converter = new ValueConverter();

        public override object Convert(object value, Type conversionType, CultureInfo cultureInfo)
        {
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value;
            }

            return Converter.Convert(value, conversionType, cultureInfo);
        }
    }
}
