/*
 * Variant of the PowerShell input mapper that converts every date-time value to UTC before the
 * base formatting runs. It accepts the same DateTime, DateTimeOffset and parsed-string inputs.
 */
using System;
using Evmeto.IntegrationLibrary.DalnoVik.Data;

namespace Evmeto.DalnoVik.Commands
{
    using System.Management.Automation;

    public class DalnoVikInputValueMapperUpdateAction : DalnoVikInputValueMapperIm
    {
        public DalnoVikInputValueMapperUpdateAction(string dateTimeFormat) : base(dateTimeFormat)
        {
        }

        protected override string EvDateTimeValue(object value)
        {
            if (value is DateTime dtValue)
            {
                // DateTime.ToUniversalTime treats a value of Unspecified kind as local time, and
                // the same applies to DateTimes parsed from strings below.
                return base.EvDateTimeValue(dtValue.ToUniversalTime());
            }
            if (value is DateTimeOffset dtOffsetValue)
            {
                return base.EvDateTimeValue(dtOffsetValue.ToUniversalTime());
            }
            if (value is string dtStr && TryConvertDateTimeStr(dtStr, out var dtValueFromStr))
            {
                return base.EvDateTimeValue(dtValueFromStr.ToUniversalTime());
            }

            throw new RuntimeException($"Invalid value '{value}' for DateTime field.");
        }
    }
}
