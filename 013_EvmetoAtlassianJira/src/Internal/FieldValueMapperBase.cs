/*
 * Converts user input into the JSON-ready values Jira expects for each issue field, looking up
 * each field's metadata by id in the map supplied at construction. MapFieldValues feeds every
 * Hashtable entry through MapFieldValue, which finds the metadata and calls GetFieldValue. That
 * method dispatches on the schema type to the array, rich-text, time-tracking or scalar
 * converters, and wraps any conversion error in an InvalidInputException that names the field.
 * Most converters are virtual so a derived mapper can change one shape.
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
    public abstract class FieldValueMapperBase
    {
        /// <summary>
        /// The caller's dictionary is kept as given, so later changes to it are seen by lookups
        /// here.
        /// </summary>
        private readonly IDictionary<string, InputFieldMetadata> _fieldMap;

        protected FieldValueMapperBase(IDictionary<string, InputFieldMetadata> fields)
        {
            _fieldMap = fields;
        }
        /// <summary>
        /// Returning false keeps every string field as plain text. A derived class returns true to
        /// have the value wrapped in a document.
        /// </summary>
        protected virtual bool IsContentField(string fieldId, InputFieldMetadata field) => false;

        /// <summary>
        /// Maps a single value to the format expected by the field
        /// </summary>
        /// <param name="fieldId">The id of the target field</param>
        /// <param name="value">The value to be mapped</param>
        /// <returns>The mapped value of the field</returns>
        public object MapFieldValue(string fieldId, object value)
        {
            // An unknown field id throws IssueFieldNotFoundException here, outside GetFieldValue's
            // try block, so it is not turned into an InvalidInputException.
            var field = GetFieldMetadata(fieldId);
            return GetFieldValue(fieldId, field, value);
        }

        public IDictionary<string, object> MapFieldValues(Hashtable values)
        {
            // Keys are taken as text. The result is keyed by that text and follows the Hashtable's
            // enumeration order, which is unspecified.
            var mappedValues = new Dictionary<string,object>();
            foreach (var key in values.Keys)
            {
                var fieldId = key.ToString();
                mappedValues[fieldId] = MapFieldValue(fieldId, values[fieldId]);
            }

            return mappedValues;
        }

        #region Protected Methods

        protected static T ConvertTo<T>(object value) => ValueConverter.Convert<T>(value);

        /// <summary>
        /// Each item is converted by the schema's item type, so "1.0, 2.0" for a version array
        /// becomes two objects. One failing item fails the whole field.
        /// </summary>
        protected virtual object GetArrayValue(InputFieldMetadata field, object value)
        {
            var values = ResolveStringArray(value);
            return values.Select(x => InternalGetValue(field.Schema.ItemType, x)).ToArray();
        }

        protected virtual object GetDateTimeValue(object value)
        {
            // Converting to UTC first makes the offset always +00:00, so the text always ends in
            // +0000.
            var rawValue = ConvertTo<DateTimeOffset>(value).ToUniversalTime();
            var text = rawValue.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);

            // Jira wants +1000, but .NET gives +10:00
            return text.Remove(text.LastIndexOf(':'), 1);
        }

        protected virtual object GetDateValue(object value) 
        { 
            // No UTC conversion is done here. The date is the one in the value's own offset, and
            // the time is dropped.
            var rawValue = ConvertTo<DateTimeOffset>(value);
            return rawValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); 
        }

        protected object GetFieldValue(string fieldId, InputFieldMetadata field, object value)
        {
            try
            {
                // Null is returned before the switch, so clearing a field never reaches a
                // converter or the catch block.
                if (value == null) return null;

                switch (field.Schema.FieldType)
                {
                    case "array":
                        return GetArrayValue(field, value);
                    // The guard sends only fields that a derived class marks as content to the
                    // document builder. Other string fields fall to the default branch.
                    case "string" when IsContentField(fieldId, field):
                        return GetContentValue(value);
                    case "timetracking":
                        return GetTimeTrackingValue(value);
                    default:
                        return InternalGetValue(field.Schema.FieldType, value);
                }
            }
            catch (Exception e)
            {
                // Every failure from the converters, including FormatException, is rethrown as an
                // InvalidInputException whose message names the value, the field and the original
                // message.
                throw ExceptionFactory.InvalidInputException(field, value, e);
            }
        }

        private object GetContentValue(object value)
        {
            var document = new JiraDocument();
            document.AddParagraph().AddText(ConvertTo<string>(value));
            return document;
        }

        protected virtual object GetIssueLinkValue(object value) => new { key = ConvertTo<string>(value) };

        protected virtual object GetNumberValue(object value) => ConvertTo<double>(value);

        protected virtual object GetOptionValue(object value) => new { value = ConvertTo<string>(value) };

        /// <summary>
        /// A FormatException is raised only when neither value nor child could be read. When only
        /// the child is missing, the result is { value }.
        /// </summary>
        protected virtual object GetOptionWithChildValue(object source)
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

        /// <summary>
        /// A numeric text refers to the project by id and anything else by key, so "10000" gives {
        /// id = 10000 } and "PROJ" gives { key = "PROJ" }.
        /// </summary>
        protected virtual object GetProjectValue(object value)
        {
            var input = ConvertTo<string>(value);
            return long.TryParse(input, out var id) ? (object)new { id } : new { key = input };
        }

        /// <summary>
        /// Shared by priority, version, component, issue type, resolution and security level.
        /// Numeric text becomes { id } and other text becomes { name }, so "High" gives { name =
        /// "High" }.
        /// </summary>
        protected virtual object GetResourceValue(object value)
        {
            var input = ConvertTo<string>(value);
            return long.TryParse(input, out var id) ? (object)new { id } : new { name = input };
        }

        protected virtual object GetStringValue(object value) => ConvertTo<string>(value);

        /// <summary>
        /// Reads originalEstimate and remainingEstimate from a PSObject or, ignoring key case, from
        /// any IDictionary. Other input yields neither and ends in a FormatException.
        /// originalEstimate is left out of the result only when it is null.
        /// </summary>
        protected object GetTimeTrackingValue(object value)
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

        protected virtual object GetUserValue(object value) => new { name = ConvertTo<string>(value) };
        
        /// <summary>
        /// TimeSpan input uses the Jira time notation from ToJiraTimeValueString. Other input is
        /// passed on as text, and null stays null to mark the estimate as missing.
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

        private static object FormatTimeEstimate(object value)
        {
            if (value is TimeSpan timeSpan)
                return timeSpan.ToJiraTimeValueString();

            return value;
        }

        #endregion

        #region Private Methods

        private InputFieldMetadata GetFieldMetadata(string fieldId)
        {
            if (!TryGetField(fieldId, out var field))
                throw new IssueFieldNotFoundException(fieldId);
            return field;
        }

        /// <summary>
        /// This scalar dispatch is used both for plain fields and for each array item. Unknown type
        /// names and "string" both end as plain text, but "string" goes through the overridable
        /// GetStringValue.
        /// </summary>
        private object InternalGetValue(string fieldType, object value)
        {
            switch (fieldType)
            {
                case "option":
                    return GetOptionValue(value);
                case "date":
                    return GetDateValue(value);
                case "datetime":
                    return GetDateTimeValue(value);
                case "number":
                    return GetNumberValue(value);
                case "project":
                    return GetProjectValue(value);
                case "issuelink":
                    return GetIssueLinkValue(value);
                case "priority":
                case "version":
                case "component":
                case "issuetype":
                case "resolution":
                case "securitylevel":
                    return GetResourceValue(value);
                case "option-with-child":
                    return GetOptionWithChildValue(value);
                case "user":
                case "group":
                    return GetUserValue(value);
                case "string":
                    return GetStringValue(value);
                default:
                    return ConvertTo<string>(value);
            }
        }

        /// <summary>
        /// Unlike the comma split used for arrays, a string here is split on '-' with empty pieces
        /// dropped. "Hardware - Laptop" gives value Hardware and child Laptop, and "Hardware" gives
        /// only a value. Three or more pieces, such as "A-B-C", give neither, which leads to a
        /// FormatException.
        /// </summary>
        private static void ParseOptionWithChild(object input, out string value, out string child)
        {
            switch (input)
            {
                case PSObject psObject:
                    value = ConvertTo<string>(psObject.Properties["value"]?.Value);
                    child = ConvertTo<string>(psObject.Properties["child"]?.Value);
                    break;

                case string stringValue:
                    var inputArray = stringValue.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

                    // Remove spaces at the start & end to get around a Jira Server bug with option-with-child values.
                    switch (inputArray.Length)
                    {
                        case 1:
                            value = inputArray[0].Trim();
                            child = null;
                            break;

                        case 2:
                            value = inputArray[0].Trim();
                            child = inputArray[1].Trim();
                            break;

                        default:
                            value = null;
                            child = null;
                            break;
                    }

                    break;

                default:
                    value = null;
                    child = null;
                    break;
            }
        }

        private static string[] ResolveStringArray(object value)
        {
            switch (value)
            {
                case string strValue:
                    return strValue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
                case IEnumerable<object> arrayValue:
                    return arrayValue.Select(ConvertTo<string>).ToArray();
                default:
                    return Array.Empty<string>();
            }
        }

        /// <summary>
        /// One converter instance shared by all mappers and all calls.
        /// </summary>
        private static readonly ValueConverter ValueConverter = new ValueConverter();

        private bool TryGetField(string fieldId, out InputFieldMetadata field) => _fieldMap.TryGetValue(fieldId, out field);
        private static bool TryConvertTo<T>(object value, out T convertedValue) => ValueConverter.TryConvert(value, out convertedValue);
        #endregion
    }
}
