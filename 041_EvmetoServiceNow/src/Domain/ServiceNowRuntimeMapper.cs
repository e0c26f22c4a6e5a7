/*
 * Moves values between PowerShell and ServiceNow using an optional set of field descriptions keyed
 * by element. Convert turns hashtables, dictionaries and single values, unwrapping PSObject, into
 * strings. ToPsObject goes the other way, naming properties by label for known fields and reading
 * values as the parsed field type. BuildEncodedQuery hands filter objects to the common parser and
 * QueryBuilder.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.ServiceNow.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Web.Script.Serialization;

namespace Evmeto.ServiceNow.Domain
{
    public class ServiceNowRuntimeMapper
    {
        private readonly Dictionary<string, ServiceNowField> _fieldInfo
            = new Dictionary<string, ServiceNowField>();

        private readonly JavaScriptSerializer _serializer
            = new JavaScriptSerializer();

        /// <summary>
        /// With null or no fields every lookup misses, so records keep their raw element names; a
        /// repeated element makes Dictionary.Add throw.
        /// </summary>
        public ServiceNowRuntimeMapper(IEnumerable<ServiceNowField> fieldInfo = null)
        {
            if (fieldInfo == null)
            {
                return;
            }

            foreach (ServiceNowField field in fieldInfo)
            {
                _fieldInfo.Add(field.Element, field);
            }
        }

        /// <summary>
        /// Converts a set of PowerShell values to their .NET equivalents.
        /// </summary>
        /// <param name="values">A collection of values created in the ServiceNow PS module Get-* cmdlets.</param>
        /// <returns>A set of .NET values for use in the PowerShell module.</returns>
        public IDictionary<string, object> Convert(Hashtable values)
        {
            // The Hashtable is copied into a string-keyed dictionary; a key that is not a string
            // makes the cast throw InvalidCastException.
            Dictionary<string, object> converted = values.ToDictionary<string, object>();
            return Convert(converted);
        }

        public IDictionary<string, object> Convert(IDictionary<string, object> values)
        {
            var returnValue = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kvp in values)
            {
                object converted = Convert(kvp.Value);
                returnValue.Add(kvp.Key, converted);
            }

            return returnValue;
        }

        public object Convert(object value)
        {
            // Null maps to an empty string; a PSObject wrapper is unwrapped next so the type
            // checks below see the real value.
            if (value == null)
            {
                return string.Empty;
            }

            var asPsObject = value as PSObject;

            // A PSObject with no base object is kept and formatted through its own ToString.
            if (asPsObject?.BaseObject != null)
            {
                value = asPsObject.BaseObject;
            }

            Type valueType = value.GetType();

            if (valueType == typeof(DateTime))
            {
                // Fixed invariant 24-hour text, e.g. 3:04:05 PM becomes 15:04:05 after the date
                // part; the DateTime's kind is ignored and no zone conversion happens.
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }

            if (valueType == typeof(TimeSpan))
            {
                return ToTimeSpanString((TimeSpan)value);
            }

            if (valueType == typeof(bool))
            {
                // bool.ToString gives True or False, lowered here to true or false.
                return value.ToString().ToLower();
            }

            return value.ToString();
        }

        private static string ToTimeSpanString(TimeSpan value)
        {
            // A zero day part is dropped: 0 days 01:02:03 gives
            // "01:02:03", and 2 days gives "2 01:02:03". A zero TimeSpan gives "00:00:00".
            return value.Days == 0
                ? value.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture)
                : value.ToString(@"d\ hh\:mm\:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses the PowerShell filter objects with the common FilterDescriptorParser and passes
        /// the descriptors to QueryBuilder, whose BuildQuery text is returned.
        /// </summary>
        public string BuildEncodedQuery(IEnumerable<PSObject> filters)
        {
            var queryBuilder = new QueryBuilder();
            queryBuilder.AddCriteria(ParseFilters(filters));
            return queryBuilder.BuildQuery();
        }

        private IEnumerable<IntegrationModule.Common.FilterDescriptor> ParseFilters(IEnumerable<PSObject> filters)
        {
            var parser = new IntegrationModule.Common.FilterDescriptorParser();
            return parser.ParseFilters(filters);
        }

        /// <summary>
        /// An element match wins. Failing that, the first field whose label equals the text exactly
        /// (ordinal, case-sensitive) is returned; if labels repeat, the dictionary's enumeration
        /// order picks one.
        /// </summary>
        public bool TryGetFieldInfo(string element, out ServiceNowField result)
        {
            if (_fieldInfo.TryGetValue(element, out result))
            {
                return true;
            }

            result = _fieldInfo.Values.FirstOrDefault(x => x.Label == element);
            return result != null;
        }

        /// <summary>
        /// Searches labels only and ignores case, e.g. "short description" finds a field labelled
        /// "Short Description"; element names are not tried.
        /// </summary>
        public bool TryGetFieldInfoFromLabel(string label, out ServiceNowField result)
        {
            result = _fieldInfo
                .Values
                .FirstOrDefault(x => x.Label.Equals(label, StringComparison.OrdinalIgnoreCase));
            return result != null;
        }

        public PSObject ToPsObject(string tableName, IDataTransferObject response)
        {
            var returnValue = new PSObject();

            // Properties are added in name order, and TableName is appended last regardless of
            // where it would sort.
            foreach (PSNoteProperty property in ListProperties(response).OrderBy(x => x.Name))
            {
                returnValue.Properties.Add(property);
            }

            returnValue.Properties.Add(new PSNoteProperty("TableName", tableName));
            return returnValue;
        }

        private IEnumerable<PSNoteProperty> ListProperties(IDataTransferObject response)
        {
            foreach (string element in response.Elements)
            {
                // Known elements are read as the parsed field type's DataType and shown under
                // their label; unknown ones keep the element name and an untyped value.
                if (TryGetFieldInfo(element, out ServiceNowField fieldInfo))
                {
                    object temp = response.GetValue(element, fieldInfo.InternalFieldType.DataType);
                    yield return new PSNoteProperty(fieldInfo.Label, temp);
                }
                else
                {
                    yield return new PSNoteProperty(element, response.GetValue(element));
                }
            }
        }
    }
}
