/*
 * Turns a Jira field schema into the .NET type a caller should supply, and converts a raw input
 * value into the shape the Jira REST API expects for that field. GetFieldValue is the entry point:
 * null passes through, arrays are split into items that are each converted by the item type, and
 * time tracking is built from an object or dictionary. Every other type goes through
 * InternalGetValue. Conversions use one shared ValueConverter, and no exception is caught here, so
 * conversion failures reach the caller as thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Core.Internal;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Atlassian.Jira.Internal
{
    internal static class FieldSchemaExtensions
    {
        #region Static Methods

        /// <summary>
        /// Arrays of names or plain strings give string[]; for example a schema with FieldType
        /// "array" and ItemType "version" gives string[]. An array of any other item type gives
        /// object[], and unknown scalar types give string.
        /// </summary>
        public static Type GetClrType(this FieldSchema fieldSchema)
        {
            switch (fieldSchema.FieldType)
            {
                case "timetracking":
                    return typeof(PSObject);
                case "date":
                case "datetime":
                    return typeof(DateTime);
                case "number":
                    return typeof(double);
                case "array":
                    switch (fieldSchema.ItemType)
                    {
                        case "component":
                        case "user":
                        case "group":
                        case "version":
                        case "option":
                        case "string":
                            return typeof(string[]);

                        default:
                            return typeof(object[]);
                    }

                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// For arrays the decision rests on the item type, so an array of "string" is supported
        /// while an array of "attachment" is not.
        /// </summary>
        public static bool IsInputSupported(this FieldSchema fieldSchema)
        {
            if (fieldSchema.FieldType == "array")
            {
                return IsInputSupported(fieldSchema.ItemType);
            }

            return IsInputSupported(fieldSchema.FieldType);
        }

        /// <summary>
        /// These are the scalar type names accepted for input. Any name not listed, including null,
        /// gives false.
        /// </summary>
        private static bool IsInputSupported(string fieldType)
        {
            switch (fieldType)
            {
                case "string":
                case "number":
                case "option":
                case "date":
                case "user":
                case "datetime":
                case "priority":
                case "version":
                case "project":
                case "option-with-child":
                case "timetracking":
                case "group":
                case "resolution":
                case "securitylevel":
                case "issuelink":
                    return true;

                default:
                    return false;
            }
        }

        public static object GetFieldValue(this FieldSchema fieldSchema, object value)
        {
            // A null value returns before the schema type is looked at, so null is accepted for
            // every field type.
            if (value == null) return null;

            switch (fieldSchema.FieldType)
            {
                case "array":
                    // A string is split on commas, so "a, b" gives two items; other
                    // values that are not sequences give an empty array.
                    var arrayValue = ResolveStringArray(value);
                    return arrayValue.Select(x => InternalGetValue(fieldSchema.ItemType, x)).ToArray();

                case "timetracking":
                    return ResolveTimeTracking(value);

                default:
                    return InternalGetValue(fieldSchema.FieldType, value);
            }
        }

        /// <summary>
        /// Chooses the JSON shape by type name. Options wrap the text as value, users and groups as
        /// name, and issue links as key. Dates become yyyy-MM-dd text, numbers become doubles, and
        /// unknown types become plain strings.
        /// </summary>
        private static object InternalGetValue(string fieldType, object value)
        {
            switch (fieldType)
            {
                case "option":
                    return new { value = ConvertTo<string>(value) };

                case "date":
                    return FormatDate(value);

                case "datetime":
                    return FormatDateTime(value);

                case "number":
                    return ConvertTo<double>(value);

                case "project":
                    return BuildProject(value);

                case "issuelink":
                    return new { key = ConvertTo<string>(value) };

                case "priority":
                case "version":
                case "issuetype":
                case "resolution":
                case "securitylevel":
                    return BuildNamedObject(value);

                case "option-with-child":
                    return BuildOptionWithChild(value);

                case "user":
                case "group":
                    return new { name = ConvertTo<string>(value) };

                default:
                    return ConvertTo<string>(value);
            }
        }

        /// <summary>
        /// A text that parses as a long is sent as an id, otherwise as a name. For example "3"
        /// gives { id = 3 } and "High" gives { name = "High" }.
        /// </summary>
        private static object BuildNamedObject(object value)
        {
            var input = ConvertTo<string>(value);
            if (long.TryParse(input, out var id)) return new { id };

            return new { name = input };
        }

        /// <summary>
        /// Follows the same rule as BuildNamedObject, but the non-numeric case becomes a key. So
        /// "10000" gives { id = 10000 } and "PROJ" gives { key = "PROJ" }.
        /// </summary>
        private static object BuildProject(object value)
        {
            var input = ConvertTo<string>(value);
            if (long.TryParse(input, out var id)) return new { id };

            return new { key = input };
        }

        private static T ConvertTo<T>(object value) => ValueConverter.Convert<T>(value);

        private static string[] ResolveStringArray(object value)
        {
            switch (value)
            {
                case string strValue:
                    // Only ',' is a separator and items are trimmed, so an item with an inner space
                    // such as "Fix Version" stays one item.
                    return strValue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
                case IEnumerable<object> arrayValue:
                    return arrayValue.Select(ConvertTo<string>).ToArray();
                default:
                    return Array.Empty<string>();
            }
        }

        /// <summary>
        /// A TimeSpan is rendered with ToJiraTimeValueString. Anything else, such as a string
        /// already in Jira notation, is passed through as text. A null estimate stays null so the
        /// caller can tell it was absent.
        /// </summary>
        private static string BuildTimeEstimate(object value)
        {
            if (value == null)
                return null;

            if (TryConvertTo(value, out TimeSpan timeSpan))
            {
                return timeSpan.ToJiraTimeValueString();
            }

            return ConvertTo<string>(value);
        }

        /// <summary>
        /// A PSObject supplies value and child properties directly. Any other input goes through
        /// ResolveStringArray, so "Hardware, Laptop" gives value Hardware and child Laptop, and
        /// extra items are ignored. Input that is neither a string nor a sequence leaves both null.
        /// </summary>
        private static void ParseOptionWithChild(object input, out string value, out string child)
        {
            switch (input)
            {
                case PSObject psObject:
                    value = ConvertTo<string>(psObject.Properties["value"]?.Value);
                    child = ConvertTo<string>(psObject.Properties["child"]?.Value);
                    break;

                default:
                    var inputArray = ResolveStringArray(input);

                    value = inputArray.FirstOrDefault();
                    child = inputArray.Skip(1).FirstOrDefault();
                    
                    break;
            }
        }

        /// <summary>
        /// Keeps the calendar date as seen in the value's own offset and drops the time and offset.
        /// </summary>
        private static string FormatDate(object value)
        {
            var formatted = ConvertTo<DateTimeOffset>(value);
            return formatted.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps the value's own offset rather than converting to UTC, and includes milliseconds.
        /// </summary>
        private static string FormatDateTime(object value)
        {
            var formatted = ConvertTo<DateTimeOffset>(value);
            var text = formatted.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);

            // Jira wants +1000, but .NET gives +10:00
            return text.Remove(text.LastIndexOf(':'), 1);
        }

        private static object ResolveName(this InputFieldMetadata fieldInfo, string value)
        {
            var propertyElement =
                fieldInfo.AllowedValues.FirstOrDefault(x => x.Name.Equals(value)) ??
                throw ExceptionFactory.InvalidAllowedValueException(fieldInfo, value);

            return new { id = propertyElement.Id };
        }

        /// <summary>
        /// Returns only { value } when there is no child, and { value, child = { value } }
        /// otherwise. A FormatException is thrown only when both parts are missing, as happens for
        /// a number passed as input.
        /// </summary>
        private static object BuildOptionWithChild(object source)
        {
            ParseOptionWithChild(source, out var value, out var child);

            if (child == null)
            {
                if (value == null)
                {
                    throw new FormatException(string.Format("The value {0} is not a valid option-with-child value.",
                        source));
                }

                return new { value };
            }
            
            return new
            {
                value,
                child = new { value = child }
            };
        }

        private static string ResolveTimeSpan(object value)
        {
            var timespan = ConvertTo<TimeSpan>(value);
            return timespan.TotalSeconds.ToString(CultureInfo.InvariantCulture);
        }

        private static object FormatTimeEstimate(object value)
        {
            if (value is TimeSpan timeSpan)
                return timeSpan.ToJiraTimeValueString();

            return value;
        }

        /// <summary>
        /// A single converter shared by every static method in this class.
        /// </summary>
        private static readonly ValueConverter ValueConverter = new ValueConverter();

        /// <summary>
        /// PSObject and IDictionary inputs are read by the property names originalEstimate and
        /// remainingEstimate. The dictionary case ignores key case by reading from a copied
        /// Hashtable. Any other input leaves both estimates null and so ends in a FormatException.
        /// </summary>
        private static object ResolveTimeTracking(object value)
        {
            string originalEstimate = null;
            string remainingEstimate = null;

            switch (value)
            {
                case PSObject psObject:
                    originalEstimate = BuildTimeEstimate(psObject.Properties["originalEstimate"]?.Value);
                    remainingEstimate = BuildTimeEstimate(psObject.Properties["remainingEstimate"]?.Value);
                    break;

                case IDictionary dictionaryObject:
                    var dynamicObject = new Hashtable(dictionaryObject, StringComparer.OrdinalIgnoreCase);
                        originalEstimate = BuildTimeEstimate(dynamicObject["originalEstimate"]);
                        remainingEstimate = BuildTimeEstimate(dynamicObject["remainingEstimate"]);
                        break;
            }
         
            // The result leaves out originalEstimate only when it is null. When it is set, the
            // returned object has both properties, even if remainingEstimate is null.
            if (originalEstimate == null)
            {
                if (remainingEstimate == null)
                    throw new FormatException("Value does not include originalEstimate or remainingEstimate properties");

                return new
                {
                    remainingEstimate
                };
            }

            return new
            {
                originalEstimate,
                remainingEstimate
            };
        }

        private static bool TryConvertTo<T>(object value, out T convertedValue) => ValueConverter.TryConvert<T>(value, out convertedValue);

        #endregion
    }
}
