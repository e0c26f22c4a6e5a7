/*
 * Builds the request body dictionary for a record from a PowerShell parameter Hashtable. Convert
 * keeps only the keys that have an InputDef on the record type's ObjectDef and stores each one
 * under the input's Name. Each value goes through ConvertToSolarWindsValue: it unwraps a PSObject,
 * converts to DataType, then either formats the value plainly or wraps it in a typed API object
 * chosen by ApiDataType. When the record type has custom fields, a second pass matches keys of the
 * form CustomField_<id> by id and gathers them under "custom_fields_values". The config, object
 * definition, custom-field list and converter are all set once in the constructor.
 */
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Text.RegularExpressions;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    public class SolarWindsInputMapper
    {
        private readonly IList<CustomField> _customFields;
        private readonly ModuleConfig _moduleConfig;
        private readonly ObjectDef _objectDef;
        private readonly SolarWindsValueConverter _valueConverter;

        /// <summary>
        /// recordType must be non-empty and customFields non-null. An empty customFields list turns
        /// off custom-field handling in Convert. The ObjectDef is resolved once here and used for
        /// every later conversion.
        /// </summary>
        public SolarWindsInputMapper(string recordType, IList<CustomField> customFields, ModuleConfig moduleConfig)
        {
            if (recordType.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(recordType));
            }

            _customFields = customFields ?? throw new ArgumentNullException(nameof(customFields));
            _moduleConfig = moduleConfig ?? throw new ArgumentNullException(nameof(moduleConfig));
            _objectDef = _moduleConfig.GetObjectDef(recordType);
            _valueConverter = new SolarWindsValueConverter();
        }

        /// <summary>
        /// Keys with no field definition, or with a definition that has no Input, are skipped
        /// without error. If two parameters resolve to the same input Name, Dictionary.Add throws
        /// ArgumentException.
        /// </summary>
        public IDictionary<string, object> Convert(Hashtable values)
        {
            Dictionary<string, object> record = new();
            foreach (DictionaryEntry parameter in values)
            {
                InputDef inputDef = _objectDef.TryGetFieldDef(parameter.Key?.ToString())?.Input;
                if (inputDef != null)
                {
                    record.Add(inputDef.Name, ConvertToSolarWindsValue(inputDef, parameter.Value));
                }
            }

            // Scans the same Hashtable a second time. For "CustomField_42", id 42 selects the
            // custom field with that Id. Its value is then converted to that field's Type.
            if (_customFields.Any())
            {
                CustomFieldsValues customFields = new();
                foreach (DictionaryEntry parameter in values)
                {
                    long? id = GetCustomFieldId(parameter.Key);
                    CustomField customField = _customFields.FirstOrDefault(f => f.Id == id);
                    if (customField != null)
                    {
                        CustomFieldValue customFieldValue = CustomFieldValue
                            .Create(customField.Name, GetCustomFieldInputValue(parameter.Value, customField.Type));
                        customFields.Add(customFieldValue);
                    }
                }
                // The key is added whenever the record type has custom fields, even if no
                // parameter matched. In that case an empty collection is sent.
                record.Add("custom_fields_values", customFields);
            }
            return record;
        }

        private object GetCustomFieldInputValue(object value, Type type)
        {
            return GetCustomFieldInputValue(_valueConverter.Convert(value, type));
        }

        /// <summary>
        /// Encodes custom-field values: a bool becomes 1 or 0, with no negation step. DateTime and
        /// DateTimeOffset become round-trip "o" strings. Anything else passes unchanged.
        /// </summary>
        private static object GetCustomFieldInputValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is bool boolValue)
            {
                return boolValue ? 1 : 0;
            }

            if (value is DateTime dateTimeValue)
            {
                return dateTimeValue.ToString("o", CultureInfo.InvariantCulture);
            }

            if (value is DateTimeOffset dateTimeOffSetValue)
            {
                return dateTimeOffSetValue.ToString("o", CultureInfo.InvariantCulture);
            }

            return value;
        }

        /// <summary>
        /// The regex is not anchored and captures the rest of the key. "CustomField_12" gives 12,
        /// and so does "xCustomField_12". "CustomField_abc" and "CustomField_12_3" fail
        /// long.TryParse and give null.
        /// </summary>
        private static long? GetCustomFieldId(object id)
        {
            if (id == null)
            {
                return null;
            }

            string name = id.ToString();
            if (name.IsNullOrEmpty())
            {
                return null;
            }

            MatchCollection matches = Regex.Matches(name, "CustomField_(.*)");
            if (matches.Count <= 0)
            {
                return null;
            }

            if (!long.TryParse(matches[0].Groups[1].Value, out long result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Both the InputDef and its DataType are required, even when the value is null. A null
        /// value, or a PSObject wrapping null, returns null before any conversion.
        /// </summary>
        public object ConvertToSolarWindsValue(InputDef inputDef, object value)
        {
            if (inputDef == null)
            {
                throw new ArgumentNullException(nameof(inputDef));
            }
            if (string.IsNullOrEmpty(inputDef.DataType))
            {
                throw new ArgumentNullException(nameof(inputDef.DataType));
            }

            if (value == null)
            {
                return null;
            }

            if (value is PSObject psObjectValue)
            {
                value = psObjectValue.BaseObject;
            }

            if (value == null)
            {
                return null;
            }

            Type type = Type.GetType(inputDef.DataType);
            object convertedValue = _valueConverter.Convert(value, type);
            return GetSolarWindsInputValue(inputDef, convertedValue);
        }

        /// <summary>
        /// With no ApiDataType, the value only gets the plain formatting in GetInputValue.
        /// Otherwise ApiDataType must equal one of the listed full type names exactly, for example
        /// "System.Int64[]" for long[]. Any other name throws a RuntimeException. Each typed
        /// creator also throws when the converted value has the wrong runtime type.
        /// </summary>
        private object GetSolarWindsInputValue(InputDef inputDef, object value)
        {
            string name = inputDef.Name;
            string apiDataType = inputDef.ApiDataType;

            if (name.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (apiDataType.IsNullOrEmpty())
            {
                return GetInputValue(inputDef, value);
            }

            if (apiDataType == typeof(Email).FullName)
            {
                return CreateEmail(name, value);
            }

            if (apiDataType == typeof(Name).FullName)
            {
                return CreateName(name, value);
            }

            if (apiDataType == typeof(ListIncidentNumber).FullName)
            {
                return CreateListIncidentNumber(name, value);
            }

            if (apiDataType == typeof(ListProblemNumber).FullName)
            {
                return CreateListProblemNumber(name, value);
            }

            if (apiDataType == typeof(ListSolutionNumber).FullName)
            {
                return CreateListSolutionNumber(name, value);
            }

            if (apiDataType == typeof(ListChangeNumber).FullName)
            {
                return CreateListChangeNumber(name, value);
            }

            if (apiDataType == typeof(ListAssetId).FullName)
            {
                return CreateListAssetId(name, value);
            }

            if (apiDataType == typeof(long[]).FullName)
            {
                return CreateLongArray(name, value);
            }

            if (apiDataType == typeof(int[]).FullName)
            {
                return CreateIntArray(name, value);
            }

            if (apiDataType == typeof(string[]).FullName)
            {
                return CreateStringArray(name, value);
            }

            throw new RuntimeException("ApiDataType not supported: " + apiDataType);
        }

        #region Base Value Cast

        /// <summary>
        /// Without an InputDef, only date formatting applies. List-name mapping is skipped.
        /// </summary>
        public object GetInputValue(object value)
        {
            return GetInputValue(null, value);
        }

        /// <summary>
        /// Dates become round-trip "o" strings. A string is replaced by a list Id only when the
        /// input's ValueList has MapNameToId set. Every other value passes unchanged.
        /// </summary>
        private object GetInputValue(InputDef inputDef, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is DateTime dateTimeValue)
            {
                return dateTimeValue.ToString("o", CultureInfo.InvariantCulture);
            }

            if (value is DateTimeOffset dateTimeOffsetValue)
            {
                return dateTimeOffsetValue.ToString("o", CultureInfo.InvariantCulture);
            }

            if (value is string stringValue && inputDef != null)
            {
                if (inputDef.ValueList?.MapNameToId == true)
                {
                    return MapListValueToId(stringValue, inputDef);
                }
            }

            return value;
        }

        /// <summary>
        /// Lists are searched in order. The first entry whose Name equals the string exactly
        /// (case-sensitive, ordinal) supplies its Id. If nothing matches, the original string is
        /// returned.
        /// </summary>
        private object MapListValueToId(string value, InputDef inputDef)
        {
            foreach (string listName in inputDef.ValueList.Name)
            {
                ListValueDef listValue = _moduleConfig
                                            .GetListDef(listName)
                                            .Values
                                            .FirstOrDefault(v => v.Name.Equals(value));
                if (listValue != null)
                {
                    return listValue.Id;
                }
            }
            return value;
        }

        #endregion Base Value Cast

        #region Specific Value Cast

        /// <summary>
        /// Each of these list-number wrappers accepts a single string or a sequence of strings. Any
        /// other type throws with the field name and value in the message.
        /// </summary>
        private static ListIncidentNumber CreateListIncidentNumber(object name, object value)
        {
            if (value is string stringValue)
            {
                return new ListIncidentNumber(stringValue);
            }
            if (value is IEnumerable<string> enumerableValue)
            {
                return new ListIncidentNumber(enumerableValue);
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        private static ListProblemNumber CreateListProblemNumber(object name, object value)
        {
            if (value is string stringValue)
            {
                return new ListProblemNumber(stringValue);
            }
            if (value is IEnumerable<string> enumerableValue)
            {
                return new ListProblemNumber(enumerableValue);
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        private static ListSolutionNumber CreateListSolutionNumber(string name, object value)
        {
            if (value is string stringValue)
            {
                return new ListSolutionNumber(stringValue);
            }
            if (value is IEnumerable<string> enumerableValue)
            {
                return new ListSolutionNumber(enumerableValue);
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        private static ListChangeNumber CreateListChangeNumber(string name, object value)
        {
            if (value is string stringValue)
            {
                return new ListChangeNumber(stringValue);
            }
            if (value is IEnumerable<string> enumerableValue)
            {
                return new ListChangeNumber(enumerableValue);
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        /// <summary>
        /// Accepts only long or IEnumerable&lt;long&gt;. An int, or an int array, falls through to
        /// the exception.
        /// </summary>
        private static ListAssetId CreateListAssetId(string name, object value)
        {
            if (value is long longValue)
            {
                return new ListAssetId(longValue);
            }
            if (value is IEnumerable<long> enumerableValue)
            {
                return new ListAssetId(enumerableValue);
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        /// <summary>
        /// Wraps one scalar into a one-element array, for example 5L becomes a long[] holding 5. A
        /// value that is already an array is not accepted and throws.
        /// </summary>
        private static object CreateStringArray(string name, object value)
        {
            if (value is string stringValue)
            {
                return new[] { stringValue };
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        private static object CreateLongArray(string name, object value)
        {
            if (value is long longValue)
            {
                return new[] { longValue };
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        /// <summary>
        /// Requires a boxed int. A long from the converter is rejected with a RuntimeException.
        /// </summary>
        private static object CreateIntArray(string name, object value)
        {
            if (value is int intValue)
            {
                return new[] { intValue };
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        /// <summary>
        /// Email and Name are built only from a string. Any other type throws.
        /// </summary>
        private static Email CreateEmail(string name, object value)
        {
            if (value is string stringValue)
            {
                return new Email(stringValue);
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        private static Name CreateName(string name, object value)
        {
            if (value is string stringValue)
            {
                return new Name(stringValue);
            }
            throw new RuntimeException($"Invalid {name} value specified: {value}");
        }

        #endregion Specific Value Cast
    }
}
