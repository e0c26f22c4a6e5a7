/*
 * Converts a value read from Remedy into what is handed back to Orchestrator, choosing the output
 * by the value's Remedy data type. Missing values become empty strings, dates and times become
 * DateTime, date text or TimeSpan, and enum numbers become names through the field limit.
 */
namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    using System;
    using Data;
    using Domain;
    using Interface;

    public static class RemedyValueExtensions
    {
        public static object ToOrchestratorValue(this RemedyValue source, RemedyFieldLimit limit)
        {
            if (source.Value == null)
            {
                return string.Empty;
            }

            switch (source.DataType)
            {
                case RemedyDataType.Null:
                    return string.Empty;
                case RemedyDataType.Diary:
                    return DiaryEntry.ParseRange((string)source.Value).Format();
                case RemedyDataType.Date:
                    return DateTimeUtils.FromUnixTime((int)source.Value);
                case RemedyDataType.JulianDate:
                    return DateTimeUtils.FromJulianDate((int)source.Value).ToString("yyyy-MM-dd");
                case RemedyDataType.TimeOfDay:
                    // Time of day is stored as seconds since midnight, e.g. 3661 becomes 01:01:01.
                    return TimeSpan.FromSeconds((int)source.Value);
                case RemedyDataType.Enum: 
                    // For enum values the limit must be an EnumFieldLimit, which maps the stored
                    // number to its name.
                    return (limit as EnumFieldLimit).ConvertToName((uint)source.Value);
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
