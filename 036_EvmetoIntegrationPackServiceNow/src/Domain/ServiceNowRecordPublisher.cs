/*
 * Turns ServiceNow records, or generic data transfer objects, into dictionaries and hands each one
 * to the Orchestrator activity response as one published item. Record fields are keyed by label
 * and converted by their declared data type. Date-times are parsed with the configurable input
 * formats and shifted from UTC to local time, and "1"/"0" become booleans. GlideTime and
 * GlideDuration strings are reformatted, and anything else is published as XML-unescaped text. The
 * format properties are read at conversion time, so changes affect only later Publish calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class ServiceNowRecordPublisher
    {
        private readonly IActivityResponse _activityResponse;

        public ServiceNowRecordPublisher(IActivityResponse activityResponse)
        {
            _activityResponse = activityResponse;
            // These defaults are the two text shapes FormatDateTimeLocal tries, the full date-time
            // first and then the date alone.
            InputDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            InputDateFormat = "yyyy-MM-dd";
        }

        public string InputDateTimeFormat { get; set; }
        public string InputDateFormat { get; set; }

        /// <summary>
        /// Publishes in enumeration order and returns how many records were published; an empty
        /// sequence publishes nothing and returns 0.
        /// </summary>
        public int Publish(IEnumerable<ServiceNowRecord> records)
        {
            var count = 0;
            foreach (var record in records)
            {
                Publish(record);
                count++;
            }

            return count;
        }

        public void Publish(DataTransferObject source)
        {
            // Data transfer objects are keyed by element name and passed through without any type
            // conversion.
            var publishRecord = ToDictionary(source);
            _activityResponse.Publish(publishRecord);
        }

        public void Publish(ServiceNowRecord record)
        {
            var publishRecord = ToDictionary(record);
            _activityResponse.Publish(publishRecord);
        }

        private IDictionary ToDictionary(ServiceNowRecord record)
        {
            var publishRecord = new Dictionary<string, object>();
            foreach (var field in record.Fields)
            {
                // Keys are field labels, so two fields sharing a label leave only the later
                // field's value in the dictionary.
                publishRecord[field.Label] = GetFieldValue(record, field);
            }

            return publishRecord;
        }

        private static IDictionary ToDictionary(DataTransferObject source)
        {
            var publishRecord = new Dictionary<string, object>();
            foreach (var element in source.Elements)
            {
                publishRecord[element] = source.GetValue(element);
            }

            return publishRecord;
        }

        private object GetFieldValue(ServiceNowRecord record, FieldInfo field)
        {
            var value = record.GetValueOf(field);

            // A missing value is published as an empty string rather than null.
            if (value == null)
                return string.Empty;

            var strValue = value == null ? string.Empty : value.ToString();

            if (field.FieldType.DataType == typeof(DateTime))
            {
                return FormatDateTimeLocal(strValue);
            }

            if (field.FieldType.DataType == typeof(bool))
            {
                // Any other text on a boolean field falls through the later checks and is
                // published as unescaped text.
                if (strValue.Equals("1"))
                    return true;
                if (strValue.Equals("0"))
                    return false;
            }

            if (field.FieldType.DataType == typeof (GlideTime))
            {
                GlideTime glideTime;
                // If parsing fails, the raw text falls through to the final XML unescape.
                if (GlideTime.TryParseFromServiceNow(strValue, out glideTime))
                {
                    return glideTime.ToLocal().ToString(@"hh\:mm\:ss",
                        CultureInfo.InvariantCulture);
                }
            }

            if (field.FieldType.DataType == typeof (GlideDuration))
            {
                GlideDuration glideDuration;
                if (GlideDuration.TryParse(strValue, out glideDuration))
                {
                    return glideDuration.ToString();
                }
            }

            // Reached by every field that is not a date-time and was not converted by one of the
            // checks above.
            return strValue.UnescapeXml();
        }

        private object FormatDateTimeLocal(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return string.Empty;
                }

                DateTime dt;
                // AssumeUniversal together with AdjustToUniversal reads the text as UTC and keeps
                // the result in UTC, so ToLocalTime then shifts it by the machine's offset.
                if (DateTime.TryParseExact(value, InputDateTimeFormat, CultureInfo.InvariantCulture,
                    (DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal), out dt))
                {
                    return dt.ToLocalTime();
                }

                if (DateTime.TryParseExact(value, InputDateFormat, CultureInfo.InvariantCulture,
                    (DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal), out dt))
                {
                    // A date-only value is returned at midnight with no shift to local time.
                    return dt.Date;
                }

                // Text that matches neither format is published unchanged.
                return value;
            }
            catch (FormatException ex)
            {
                // The exception message itself becomes the published value instead of the error
                // propagating to the caller.
                return ex.Message;
            }
        }
    }
}
