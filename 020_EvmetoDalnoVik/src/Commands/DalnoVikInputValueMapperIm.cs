/*
 * Adapts the base input value mapper to PowerShell input by also accepting strings for date-time
 * and bool fields. Strings are parsed with the invariant culture into a DateTime, int or bool and
 * then handed to the base conversion. Values of any other shape raise a RuntimeException that
 * names the value.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.DalnoVik.Data;

namespace Evmeto.DalnoVik.Commands
{
    using System.Management.Automation;
    using Evmeto.IntegrationModule.Common;

    public class DalnoVikInputValueMapperIm : DalnoVikInputValueMapper
    {
        public DalnoVikInputValueMapperIm(string dateTimeFormat) : base(dateTimeFormat)
        {
        }

        protected override string EvDateTimeValue(object value)
        {
            if (value is DateTime || value is DateTimeOffset)
            {
                return base.EvDateTimeValue(value);
            }
            // Native DateTime and DateTimeOffset values skip parsing. Only strings are parsed, and
            // a string that fails to parse falls through to the exception.
            if (value is string dtStr && TryConvertDateTimeStr(dtStr, out var dtValue))
            {
                return base.EvDateTimeValue(dtValue);
            }

            throw new RuntimeException($"Invalid value '{value}' for DateTime field.");
        }

        protected override int EvBoolValue(object value)
        {
            if (value is bool || value is int)
            {
                return base.EvBoolValue(value);
            }

            if (value is string str)
            {
                // Integer parsing is tried before bool parsing. So "1" reaches the base as the int
                // 1, while "true" fails as an int and reaches it as the bool true.
                if (TryConvertIntStr(str, out var intValue))
                {
                    return base.EvBoolValue(intValue);
                }

                if (TryConvertBoolStr(str, out var boolValue))
                {
                    return base.EvBoolValue(boolValue);
                }
            }

            // Reached for non-string values other than bool or int, and for strings that parse as
            // neither.
            throw new RuntimeException($"Invalid value '{value}' for bool field.");
        }

        static protected bool TryConvertDateTimeStr(string strValue, out DateTime dtValueFromStr)
        {
            var valueConverter = new ValueConverter();
            var success = valueConverter.TryConvert(strValue, CultureInfo.InvariantCulture, out dtValueFromStr);
            if (!success)
            {
                return false;
            }

            return true;
        }

        static protected bool TryConvertIntStr(string strValue, out int intValueFromStr)
        {
            var valueConverter = new ValueConverter();
            return valueConverter.TryConvert(strValue, CultureInfo.InvariantCulture, out intValueFromStr);
        }

        static protected bool TryConvertBoolStr(string strValue, out bool boolValueFromStr)
        {
            var valueConverter = new ValueConverter();
            return valueConverter.TryConvert(strValue, CultureInfo.InvariantCulture, out boolValueFromStr);
        }
    }
}
