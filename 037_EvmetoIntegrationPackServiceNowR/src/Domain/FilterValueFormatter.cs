/*
 * Formats a filter value for an encoded query according to the field's data type. DateTime values
 * are converted to UTC, TimeSpan values become a time on 1970-01-01, and parsable GlideDuration
 * values become a gs.getDurationDate script expression. Anything else, including a GlideDuration
 * that fails to parse, is handled by InputValueFormatter.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class FilterValueFormatter
    {
        private readonly IDateTimeFormatProvider _formatProvider;

        public FilterValueFormatter(IDateTimeFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public string FormatValue(FieldInfo field, IRuntimeValue filterValue)
        {
            if (field.FieldType.DataType == typeof (DateTime))
            {
                return filterValue.AsDateTime().ToUniversalTime().ToServiceNowString();
            }

            var value = filterValue.AsString();
            if (field.FieldType.DataType == typeof (TimeSpan))
            {
                return ParseGlideTime(value);
            }

            GlideDuration duration;
            if (field.FieldType.DataType == typeof (GlideDuration) && GlideDuration.TryParse(value, out duration))
            {
                return "javascript:gs.getDurationDate('" + duration.ToServiceNowFormat() + "')";
            }

            var formatter = new InputValueFormatter(_formatProvider);
            return formatter.FormatValue(field, value);
        }

        /// <summary>
        /// The value is first read as a TimeSpan, then as an ISO date-time or a 12-hour clock time.
        /// For example, 14:30:00 gives 1970-01-01 14:30:00, and 02:15:00 PM fails as a TimeSpan but
        /// gives 1970-01-01 14:15:00. Text that matches neither is returned unchanged.
        /// </summary>
        public static string ParseGlideTime(string value)
        {
            TimeSpan timeSpan;
            if (TimeSpan.TryParse(value, out timeSpan))
            {
                return FormatTimeSpan(timeSpan);
            }

            var formats = new[] {"yyyy-MM-ddTHH:mm:ss", "hh:mm:ss tt"};
            DateTime result;
            if (DateTime.TryParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result))
            {
                return FormatTimeSpan(result.TimeOfDay);
            }

            return value;
        }

        /// <summary>
        /// The hh specifier writes only the hours component, so days are dropped: 1.02:00:00
        /// becomes 1970-01-01 02:00:00.
        /// </summary>
        internal static string FormatTimeSpan(TimeSpan timeSpan)
        {
            return String.Format("1970-01-01 {0:hh\\:mm\\:ss}", timeSpan);
        }
    }
}
