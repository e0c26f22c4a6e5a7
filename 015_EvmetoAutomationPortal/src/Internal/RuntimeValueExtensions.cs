using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using EnsureThat;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Extensions to allow fetching typed values from IRuntimeValue
    /// </summary>
    internal static class RuntimeValueExtensions
    {
        /// <summary>
        /// Returns the time of day as "hh:mm:ss" on a 24-hour clock. The value may be a full
        /// date/time, whose date part is dropped, or a time string. Anything else throws
        /// FormatException.
        /// </summary>
        public static string AsTimeString(this IRuntimeValue source)
        {
            // A time value can be stored in three formats - as a full date (coerced to today), as a time string, or as a number of days 
            // from the previous midnight

            string stringValue = source.AsString();

            // First, try as a date
            if (DateTime.TryParse(stringValue, CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out DateTime value))
            {
                // A full date such as "2018-01-28 15:30:00" keeps only its time of day, giving
                // "15:30:00".
                return value.TimeOfDay.ToString("hh\\:mm\\:ss");
            }

            // Next, try as time
            if (TimeSpan.TryParse(stringValue, CultureInfo.InvariantCulture,
                    out TimeSpan timeSpan))
            {
                // The "hh" custom format drops the days component. "1.02:00:00" therefore gives
                // "02:00:00", and negative spans lose their sign.
                return timeSpan.ToString("hh\\:mm\\:ss");
            }

            throw new FormatException($"The value '{stringValue}' is not valid time string.");
        }
        
        /// <summary>
        /// Parses a value as a DateString Orchestrator value 'h:mm:ss tt'
        /// </summary>
        public static string AsDateString(this IRuntimeValue source)
        {
            // This parse uses the current culture, unlike the other parsers here, which pass
            // InvariantCulture.
            string stringValue = Ensure.Any.IsNotNull(source, nameof(source)).AsString();

            // The date is stored as seconds from midnight, which is just insane. You can't format time using that, so we'll 
            // work it out manually
            TimeSpan time;
            if (long.TryParse(stringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long seconds))
            {
                time = TimeSpan.FromSeconds(seconds);
            }
            else if (!TimeSpan.TryParse(stringValue, out time))
            {
                throw new FormatException($"The value '{stringValue}' is not a valid date value");
            }

            // The date is anchored to today's UTC midnight only so the time can be formatted. A
            // time of 13:05:09 gives "1:05:09 PM". A span of a day or more wraps onto the next
            // day, and only the clock time is kept.
            DateTime value = DateTime.UtcNow.Date.AddSeconds(time.TotalSeconds);

            return value.ToString("h:mm:ss tt", CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Returns a DateTimeOffset parsed from the text. The date cannot be invalid, and so if the text cannot 
        /// be parsed then an exception will be thrown.
        /// <para>
        /// The value must be a valid .Net DateTime string, e.g. 2018-01-28T15:30Z
        /// </para>
        /// </summary>
        /// <param name="source">A string containing a parsable date</param>
        /// <returns>A DateTimeOffset</returns>
        public static DateTimeOffset AsDateTimeOffset(this IRuntimeValue source)
        {
            string stringValue = Ensure.Any.IsNotNull(source, nameof(source)).AsString();

            // AssumeLocal applies the server's local offset when the text has none.
            // AdjustToUniversal then shifts the result to offset zero. For example,
            // "2018-01-28T15:30+02:00" returns 13:30 with a +00:00 offset.
            if (!DateTimeOffset.TryParse(stringValue, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeLocal,
                out DateTimeOffset dt))
            {
                throw new FormatException($"The value '{stringValue}' is not a valid date/time value");
            }

            return dt;
        }

        /// <summary>
        /// Parses a Runtime Value containing serialized AutomationAttachment
        /// <para>
        /// The value must be the serialized form of an AutomationAttachment object
        /// </para>
        /// </summary>
        public static AutomationAttachment AsFileAttachment(this IRuntimeValue source)
        {
            string stringValue = Ensure.Any.IsNotNull(source, nameof(source)).AsString();

            // Json.NET gives null for the literal "null" or empty text without throwing. In that
            // case this returns null rather than raising FormatException. The same applies to the
            // table row methods below.
            if (!TryDeserializeObject(stringValue, out AutomationAttachment fileAttachment))
            {
                throw new FormatException($"The value '{stringValue}' is not a valid attachment value");
            }

            return fileAttachment;
        }
        
        /// <summary>
        /// Parses a Runtime Value containing serialized RequestDataTableCell[]
        /// <para>
        /// The value must be the serialized form of the array of RequestDataTableCell for a single row
        /// </para>
        /// </summary>
        public static RequestDataTableCell[] AsSingleTableRow(this IRuntimeValue source)
        {
            string stringValue = Ensure.Any.IsNotNull(source, nameof(source)).AsString();

            if (!TryDeserializeObject(stringValue, out RequestDataTableCell[] tableRow))
            {
                throw new FormatException($"The value '{stringValue}' is not a valid table row value");
            }

            return tableRow;
        }
        
        /// <summary>
        /// Parses a Runtime Value containing serialized RequestDataTableCell[][]
        /// <para>
        /// The value must be the serialized form of the array of RequestDataTableCell for multiple rows
        /// </para>
        /// </summary>
        public static RequestDataTableCell[][] AsMultipleTableRows(this IRuntimeValue source)
        {
            string stringValue = Ensure.Any.IsNotNull(source, nameof(source)).AsString();

            if (!TryDeserializeObject(stringValue, out RequestDataTableCell[][] tableRow))
            {
                throw new FormatException($"The value '{stringValue}' is not a valid table value");
            }

            return tableRow;
        }

        /// <summary>
        /// Parses an Orchestrator string value as a string array
        /// </summary>
        public static string[] AsStringArray(this IRuntimeValue source)
        {
            // Splits the text as comma-separated fields, with quoted fields allowed. The rows are
            // flattened into one array. For example, "a,\"b,c\"\nd" gives ["a", "b,c", "d"]. Empty
            // text gives an empty array.
            List<string> result = new List<string>();
            using (StringReader s = new StringReader(source.AsString()))
            {
                using (TextFieldParser parser = new TextFieldParser(s))
                {
                    while (!parser.EndOfData)
                    {
                        // The parser settings are set again on every pass. They must be set before
                        // the first ReadFields call.
                        parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                        parser.SetDelimiters(",");
                        var currentRow = parser.ReadFields();

                        // ReadFields can return null for a blank line, and such lines add nothing.
                        if (currentRow != null)
                        {
                            result.AddRange(currentRow);
                        }
                    }
                }
            }

            return result.ToArray();
        }
        
        /// <summary>
        /// Only JsonException is mapped to false. Other exceptions from deserialization still
        /// propagate.
        /// </summary>
        private static bool TryDeserializeObject<T>(string value, out T result)
        {
            try
            {
                result = JsonConvert.DeserializeObject<T>(value);
                return true;
            }
            catch (JsonException)
            {
                result = default;
                return false;
            }
        }
    }
}
