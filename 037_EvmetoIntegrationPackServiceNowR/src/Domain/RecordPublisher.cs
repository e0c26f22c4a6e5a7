/*
 * Publishes ServiceNow records to the Orchestrator activity response, one published item per
 * record. Each record becomes a dictionary keyed by field label, with each value read by element
 * name and data type and then made readable. Booleans stored as "1" or "0" become true or false,
 * and glide times become a local hh:mm:ss clock time. Durations go through GlideDuration. The
 * collection overload publishes records one by one and returns how many it sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class RecordPublisher
    {
        private readonly IActivityResponse _response;

        public RecordPublisher(IActivityResponse response)
        {
            _response = response;
        }

        public void Publish(IDataTransferObject record, ICollection<FieldInfo> fields)
        {
            var dictionary = ToDictionary(record, fields);

            // Dictionary<string, object> also implements the non-generic IDictionary, and this
            // cast hands it to the response in that form.
            _response.Publish((IDictionary)dictionary);
        }

        public int Publish(IEnumerable<IDataTransferObject> records, ICollection<FieldInfo> fields)
        {
            var count = 0;
            foreach (var record in records)
            {
                Publish(record, fields);
                // The count is taken during enumeration, so records is walked once and the result
                // equals the number of Publish calls.
                count++;
            }

            return count;
        }

        private static IDictionary<string, object> ToDictionary(IDataTransferObject record, ICollection<FieldInfo> fields)
        {
            var dictionary = new Dictionary<string, object>();

            foreach (var fieldInfo in fields)
            {
                // Labels are the keys, so if two fields share a label, only the later field's
                // value is kept.
                dictionary[fieldInfo.Label] = GetFieldValue(record, fieldInfo);
            }

            return dictionary;
        }


        private static object GetFieldValue(IDataTransferObject record, FieldInfo field)
        {

            // A null record yields null for every field instead of failing, and a missing value is
            // published as null.
            var value = record?.GetValue(field.Element, field.FieldType.DataType);
            if (value == null) return null;

            var strValue = value.ToString();

            // format to human-readable values
            if (field.FieldType.DataType == typeof (bool))
            {
                // Only the exact strings "1" and "0" are mapped; any other boolean text falls
                // through and the typed value is returned.
                if (strValue.Equals("1")) return true;
                if (strValue.Equals("0")) return false;
            }

            if (field.FieldType.DataType == typeof (GlideTime))
            {
                return ParseGlideTime(strValue);
            }

            if (field.FieldType.DataType == typeof (GlideDuration) && GlideDuration.TryParse(strValue, out var duration))
            {
                return duration.ToString();
            }

            return value;
        }
        /// <summary>
        /// Glide time can either be a TimeSpan declared in .Net style (110:00:00) or a Time string (10:00:00)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ParseGlideTime(string value)
        {
            // convert to glide time format
            string Format(TimeSpan timeSpan)
            {
                return timeSpan.ToString(@"hh\:mm\:ss");
            }

            var glideFormat = "yyyy-MM-dd HH:mm:ss";
            // A stored glide time is read as UTC and shown in the host's local time. For example,
            // "1970-01-01 08:00:00" becomes "10:00:00" on a UTC+2 host.
            if (DateTime.TryParseExact(value, glideFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                                       out var dateTime))
            {
                return Format(dateTime.ToLocalTime().TimeOfDay);
            }

            var timeFormat = "hh:mm:ss tt";
            // Values already in 12-hour form, such as "02:15:00 PM", become "14:15:00" with no
            // time-zone shift; any other text is returned unchanged.
            if (DateTime.TryParseExact(value, timeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None,
                                       out var timeOfDay))
            {
                return Format(timeOfDay.TimeOfDay);
            }

            return value;
        }
    }
}
