/*
 * Turns a request's output entries, each a name, a field-type string and a loosely typed value,
 * into a case-insensitive Hashtable. The private Map parses the field-type string into FieldType
 * and sends the value to a type-specific handler. Values often arrive as Json.NET tokens, so the
 * table and list handlers expect JArray and the attachment handler expects JObject. A field type
 * that fails to parse is stored as the value's string form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.AutomationPortal.Core.Data;
using Newtonsoft.Json.Linq;

namespace Evmeto.AutomationPortal.Internal
{
    public static class RequestDataOutputMapper
    {
        public static Hashtable Map(IEnumerable<RequestDataOutputData> data)
        {
            // OrdinalIgnoreCase lets callers read entries by name in any casing; if two entries
            // differ only in case, the later one overwrites the earlier.
            var result = new Hashtable(StringComparer.OrdinalIgnoreCase);
            if (data == null)
            {
                return result;
            }

            foreach (var sourceEntry in data)
            {
                var value = Map(sourceEntry);
                result[sourceEntry.Name] = value;
            }

            return result;
        }

        private static TResult ConvertTo<TResult>(object value)
        {
            return ValueConverter.Convert<TResult>(value);
        }

        private static DateTimeOffset? HandleDateTime(object value)
        {
            switch (value)
            {
                case DateTimeOffset offset:
                    // DateTimeOffset passes through unchanged; a DateTime converts using its Kind,
                    // with UTC for Utc and the local offset otherwise.
                    return (DateTimeOffset)offset;

                case DateTime dateTime:
                    return (DateTimeOffset)dateTime;
                case string str:
                    // RoundtripKind keeps an explicit offset from the text; text that does not
                    // parse gives null rather than an exception.
                    if (DateTimeOffset.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var result))
                    {
                        return result;
                    }

                    return null;
            }
            return null;
        }

        private static object HandleFileAttachment(object sourceValue)
        {
            var sourceJsonObject = sourceValue as JObject;
            if (sourceJsonObject == null)
            {
                return null;
            }

            // The JSON object is deserialized into the data record and then mapped to a domain
            // attachment, which runs its Created through TrimMilliseconds.
            var result = sourceJsonObject.ToObject<AutomationAttachmentData>();
            return result.Map();
        }

        private static string[] HandleListMultipleSelection(object value)
        {
            switch (value)
            {
                case JArray jArray:
                    return jArray.ToObject<string[]>();

                case string str:
                    // A comma-separated string such as "a,,b" gives ["a","b"] because empty
                    // entries are dropped; values of any other type give an empty array, not null.
                    return str.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                case string[] strArray:
                    return strArray;

                default:
                    return Array.Empty<string>();
            }
        }

        private static Hashtable[] HandleTableMultipleSelection(object value)
        {
            if ((value is JArray jArray) == false)
            {
                return null;
            }

            // Each inner array is one selected row, and every row becomes its own Hashtable keyed
            // by cell name.
            return jArray.ToObject<RequestDataTableCellData[][]>().Select(x => ToCustomObject(x)).ToArray();
        }

        private static Hashtable HandleTableSingleSelection(object value)
        {
            if ((value is JArray jArray) == false)
            {
                return null;
            }

            return ToCustomObject(jArray.ToObject<RequestDataTableCellData[]>());
        }

        private static object Map(RequestDataOutputData source)
        {
            // Enum.TryParse is case-sensitive here, so "checkbox" does not match CheckBox and the
            // value comes back as its string form.
            if (Enum.TryParse<FieldType>(source.FieldType, out var fieldType) == false)
            {
                return source.Value?.ToString();
            }

            switch (fieldType)
            {
                case FieldType.CheckBox:
                    return ConvertTo<bool>(source.Value);

                case FieldType.Time:
                    // The value is read as whole seconds: "90" becomes 00:01:30, while text that
                    // is not an integer is returned unchanged.
                    if (long.TryParse(source.Value?.ToString(), out var seconds) == false)
                    {
                        return source.Value;
                    }

                    return TimeSpan.FromSeconds(seconds);

                case FieldType.FileAttachment:
                    return HandleFileAttachment(source.Value);

                case FieldType.Date:
                    // Date fields keep only the calendar part: the result is a DateTime at
                    // midnight, not a DateTimeOffset.
                    return HandleDateTime(source.Value)?.Date;

                case FieldType.DateTime:
                    return HandleDateTime(source.Value);

                case FieldType.ListMultipleSelection:
                    return HandleListMultipleSelection(source.Value);

                case FieldType.TableSingleSelection:
                    return HandleTableSingleSelection(source.Value);

                case FieldType.TableMultipleSelection:
                    return HandleTableMultipleSelection(source.Value);

                default:
                    // Field types without a handler keep the raw value, which may still be a
                    // Json.NET token.
                    return (source.Value);
            }
        }

        private static Hashtable ToCustomObject(IEnumerable<RequestDataTableCellData> tableRow)
        {
            Hashtable result = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (var cell in tableRow)
            {
                // Cell names are case-insensitive keys, and a repeated name keeps the last cell's
                // value.
                result[cell.Name] = cell.Value;
            }

            return result;
        }

        private static readonly RequestDataValueConverter ValueConverter = new RequestDataValueConverter();
    }
}
