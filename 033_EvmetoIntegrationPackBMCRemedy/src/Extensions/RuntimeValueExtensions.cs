/*
 * Turns Orchestrator runtime values, read as text, into typed values for Remedy. ToRemedyValue
 * builds a RemedyValue for setting a field, and ToQueryValue builds a plain object for a query.
 * Both switch on the Remedy data type and use the As helpers to parse. Blank input becomes
 * RemedyValue.Null when setting. A query value that contains a Remedy keyword is passed through
 * unparsed.
 */
namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Data;
    using Exceptions;
    using Interface;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public static class RuntimeValueExtensions
    {
        /// <summary>
        /// Inclusive bounds for a time of day, from midnight to one second before the next
        /// midnight.
        /// </summary>
        private static readonly TimeSpan MaxTimeSpan = new TimeSpan(0, 23, 59, 59);
        private static readonly TimeSpan MinTimeSpan = new TimeSpan(0, 0, 0, 0);

        public static bool IsNullOrEmpty(this IRuntimeValue source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            return string.IsNullOrEmpty(source.AsString());
        }

        public static TimeSpan AsTimeOfDay(this IRuntimeValue source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            // Parsing comes before the range check, so text that is not a time span fails in
            // TimeSpan.Parse, while "1.02:00:00" (one day two hours) parses but is rejected as
            // above MaxTimeSpan.
            var time = TimeSpan.Parse(source.AsString());
            if (time < MinTimeSpan || MaxTimeSpan < time)
            {
                throw new InvalidActivityException("Time of day values must be between 00:00:00 and 23:59:59.".FormatWith(source.AsString()));
            }

            return time;
        }

        public static CurrencyValue AsCurrency(this IRuntimeValue source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            return CurrencyValue.Parse(source.AsString());
        }

        public static long AsJulianDate(this IRuntimeValue source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            // The text must match one of Defaults.JulianDateFormats exactly, read in the invariant
            // culture, before ToJulianDate converts it.
            return DateTime.ParseExact(source.AsString(), Defaults.JulianDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None).ToJulianDate();
        }

        public static long AsUnixTimestamp(this IRuntimeValue source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            return source.AsDateTime().ToUnixTime();
        }

        public static object ToQueryValue(this IRuntimeValue value, RemedyDataType dataType)
        {
            // Keyword text goes out as a string whatever the field type, so a keyword in a date or
            // integer query is not parsed.
            if (value.IsRemedyKeyword())
            {
                return value.AsString();
            }

            switch (dataType)
            {
                case RemedyDataType.Integer:
                    return value.AsInt32();
                case RemedyDataType.Real:
                    return value.AsDouble();
                case RemedyDataType.Date:
                    return value.AsUnixTimestamp();
                case RemedyDataType.JulianDate:
                    return value.AsJulianDate();
                case RemedyDataType.TimeOfDay:
                    // Sent as whole seconds since midnight, e.g. 01:30:00 becomes 5400.
                    return (int)value.AsTimeOfDay().TotalSeconds;
                case RemedyDataType.Bitmask:
                    return value.AsUInt32();
                case RemedyDataType.Currency:
                    return value.AsCurrency();
                // These types go out as text; for queries, enum names are not turned into numbers,
                // unlike in ToRemedyValue.
                case RemedyDataType.Character:
                case RemedyDataType.Diary:
                case RemedyDataType.Enum:
                case RemedyDataType.ColumnList:
                    return value.AsString();
                default:
                    throw new ArgumentException("Data type is not supported.");
            }
        }

        public static bool IsRemedyKeyword(this IRuntimeValue source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            if (source.IsNullOrEmpty())
            {
                return false;
            }

            // True when the text contains any keyword anywhere, not only when it equals one.
            return Defaults.RemedyKeywords.Any(x => source.AsString().Contains(x));
        }

        public static RemedyValue ToRemedyValue(this IRuntimeValue source, RemedyDataType dataType, RemedyFieldLimit fieldLimit)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            // Null or empty input yields RemedyValue.Null for every data type, so the parsers
            // below never see blank text.
            if (source.IsNullOrEmpty())
            {
                return RemedyValue.Null;
            }

            switch (dataType)
            {
                case RemedyDataType.Integer:
                    return new RemedyValue(source.AsInt32());
                case RemedyDataType.Real:
                    return new RemedyValue(source.AsDouble());
                case RemedyDataType.Character:
                    return new RemedyValue(source.AsString() ?? string.Empty);
                case RemedyDataType.Diary:
                    return new RemedyValue(RemedyDataType.Diary, source.AsString() ?? string.Empty);
                case RemedyDataType.Enum:
                    // The field limit must be an EnumFieldLimit, which turns the given name into
                    // its stored number.
                    return new RemedyValue(RemedyDataType.Enum, (fieldLimit as EnumFieldLimit).ConvertToNumber(source.AsString()));
                case RemedyDataType.Date:
                    return new RemedyValue(RemedyDataType.Date, (int)source.AsUnixTimestamp());
                case RemedyDataType.Bitmask:
                    return new RemedyValue(RemedyDataType.Bitmask, source.AsUInt32());
                case RemedyDataType.Currency:
                    return new RemedyValue(RemedyDataType.Currency, source.AsCurrency());
                case RemedyDataType.JulianDate:
                    return new RemedyValue(RemedyDataType.JulianDate, (int)source.AsJulianDate());
                case RemedyDataType.TimeOfDay:
                    return new RemedyValue(RemedyDataType.TimeOfDay, (int)source.AsTimeOfDay().TotalSeconds);
                case RemedyDataType.ColumnList:
                    return new RemedyValue(RemedyDataType.ColumnList, source.AsString() ?? string.Empty);
                default:
                    throw new InvalidActivityException("Data type is not supported.");
            }
        }
    }
}
