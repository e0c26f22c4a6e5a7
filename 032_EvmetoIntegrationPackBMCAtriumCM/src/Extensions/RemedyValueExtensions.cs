/*
 * Converts a value read from Remedy into the form Orchestrator publishes. Dates, times, diaries
 * and enum indexes become readable values, and null or Illegal values become an empty string.
 */
using System;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Utils;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class RemedyValueExtensions
    {
        public static object ToOrchestratorValue(this RemedyValue source, AttributeLimit limit)
        {
            // A null Value short-circuits before the type switch, so the casts below only ever see
            // a non-null value.
            if (source.Value == null)
            {
                return string.Empty;
            }

            switch (source.DataType)
            {
                case RemedyDataType.Illegal:
                    return string.Empty;

                case RemedyDataType.Diary:
                    return DiaryEntry.ParseRange((string) source.Value).Format();

                case RemedyDataType.DateTime:
                    // DateTime is stored as Unix seconds, DateOnly as a Julian day number that is
                    // formatted as yyyy-MM-dd, and Time as seconds since midnight. For example,
                    // Time 30600 becomes 08:30:00.
                    return DateTimeUtils.FromUnixTime((int) source.Value);

                case RemedyDataType.DateOnly:
                    return DateTimeUtils.FromJulianDate((int) source.Value).ToString("yyyy-MM-dd");

                case RemedyDataType.Time:
                    return TimeSpan.FromSeconds((int) source.Value);

                case RemedyDataType.Enum:
                    // The stored enum index is turned back into its name through the attribute's
                    // EnumLimit, the reverse of IndexOf in ToRemedyValue.
                    return (limit as EnumLimit).ToString((uint)source.Value);

                default:
                    return source.Value;
            }
        }

        public static string FormatDiary(string value)
        {
            return string.Empty;
        }
    }
}
