/*
 * Parses Orchestrator runtime values into the forms Remedy expects. ToQueryValue produces values
 * for qualifications, and ToRemedyValue and ToAttributeValue produce typed values for writes. Both
 * switch on the attribute's Remedy data type and share the time, Julian date and currency parsers.
 * A value that does not match the expected format makes the underlying Parse or ParseExact call
 * throw.
 */
using System;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.IntegrationPack.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Defaults = Evmeto.IntegrationPack.BMC.AtriumCMDB.Data.Defaults;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class RuntimeValueExtensions
    {
        public static readonly TimeSpan MinTimeOfDay = new TimeSpan(0, 00, 00,00);
        public static readonly TimeSpan MaxTimeOfday = new TimeSpan(00, 23, 59, 59);

        public static TimeSpan AsTimeOfDay(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The escaped colons make the separators literal. The input is trimmed first, so "
            // 08:30 " parses to 8 hours 30 minutes.
            var formats = new[] { "hh\\:mm\\:ss", "hh\\:mm" };
            return TimeSpan.ParseExact(source.AsString().Trim(), formats, CultureInfo.InvariantCulture);
        }

        public static long AsJulianDate(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The input must be an ISO date, with or without a time, in the invariant culture.
            // Unlike AsTimeOfDay, the string is not trimmed.
            var formats = new[] { "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd" };
            return DateTime.ParseExact(source.AsString(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None).ToJulianDate();
        }

        public static CurrencyValue AsCurrency(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            
            return CurrencyValue.Parse(source.AsString());
        }

        public static object ToQueryValue(this IRuntimeValue value, RemedyDataType dataType)
        {
            // A value containing a Remedy keyword is passed through as text before any type
            // conversion, so it is not parsed as a number or date.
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

                case RemedyDataType.DateTime:
                    return value.AsUnixTimestamp();

                case RemedyDataType.DateOnly:
                    return value.AsJulianDate();

                case RemedyDataType.Time:
                    // The time of day becomes whole seconds since midnight, so "08:30" gives
                    // 30600.
                    return (int) value.AsTimeOfDay().TotalSeconds;

                case RemedyDataType.Ulong:
                    return value.AsUInt32();

                case RemedyDataType.Currency:
                    return value.AsCurrency();

                case RemedyDataType.Character:
                case RemedyDataType.Diary:
                case RemedyDataType.Enum:
                case RemedyDataType.Decimal:
                    // These types are compared as text, Decimal included.
                    return value.AsString();

                default:
                    throw new ArgumentException("Data type is not supported.");
            }
        }

        public static bool IsRemedyKeyword(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (source.IsNullOrEmpty())
            {
                return false;
            }

            // The match is a substring test, so a keyword anywhere in the text counts. Null or
            // empty values were already rejected above.
            return Defaults.RemedyKeywords.Any(x => source.AsString().Contains(x));
        }

        public static AttributeValue ToAttributeValue(this IRuntimeValue source, AttributeInfo attribute)
        {
            return new AttributeValue(attribute.Name, source.ToRemedyValue(attribute));
        }

        public static RemedyValue ToRemedyValue(this IRuntimeValue source, AttributeInfo attribute)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // An empty or null input always becomes RemedyValue.Null, whatever the data type, so
            // no parser below runs on empty text.
            if (source.IsNullOrEmpty())
            {
                return RemedyValue.Null;
            }

            switch (attribute.DataType)
            {
                case RemedyDataType.Integer:
                    return new RemedyValue(source.AsInt32());

                case RemedyDataType.Real:
                    return new RemedyValue(source.AsDouble());

                case RemedyDataType.Decimal:
                    return new RemedyValue(RemedyDataType.Decimal, source.AsString() ?? string.Empty);

                case RemedyDataType.Character:
                    return new RemedyValue(source.AsString() ?? string.Empty);

                case RemedyDataType.Diary:
                    return new RemedyValue(RemedyDataType.Diary, source.AsString() ?? string.Empty);

                case RemedyDataType.Enum:
                    // The selected name is stored as the position EnumLimit.IndexOf returns for
                    // it. ToOrchestratorValue reverses this.
                    return new RemedyValue(RemedyDataType.Enum, (attribute.Limits as EnumLimit).IndexOf(source.AsString()));

                case RemedyDataType.DateTime:
                    return new RemedyValue(RemedyDataType.DateTime, (int)source.AsUnixTimestamp());

                case RemedyDataType.Ulong:
                    return new RemedyValue(RemedyDataType.Ulong, source.AsUInt32());

                case RemedyDataType.Currency:
                    return new RemedyValue(RemedyDataType.Currency, source.AsCurrency());

                case RemedyDataType.DateOnly:
                    // The long Julian day and the Unix timestamp are cast to int to match how
                    // Remedy stores these types.
                    return new RemedyValue(RemedyDataType.DateOnly, (int) source.AsJulianDate());

                case RemedyDataType.Time:
                    return new RemedyValue(RemedyDataType.Time, (int) source.AsTimeOfDay().TotalSeconds);

                default:
                    throw new RunbookException("Data type is not supported.");
            }
        }
    }
}
