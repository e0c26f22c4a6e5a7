/*
 * Turns a response dictionary into a PowerShell PSObject whose note properties are named by each
 * field's display name and whose values are converted according to the field's declared type. The
 * public Map for a resource walks the top-level keys and then the "udf_fields" sub-dictionary, and
 * for each key known to the resource type it calls the per-field Map. That Map recurses into
 * lists, reference fields and fields built from attribute sub-fields. Field lookup, value lookup
 * and the primary-key and display-value field metadata come from the base class, built from the
 * service desk info passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Core
{
    /// <summary>
    ///     Maps incoming data from the REST response to a pretty format. Input hashtables are inspected and keys replaced
    ///     with pretty strings, and certain types such as references are replaced with PSObjects which can be used for
    ///     further inspection or sent to subsequent requests.
    /// </summary>
    internal class IncomingDataMapper : ResourceDataMapBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="IncomingDataMapper" /> class.
        /// </summary>
        /// <param name="serviceDeskInfo">service desk info.</param>
        public IncomingDataMapper(ServiceDeskInfo serviceDeskInfo) : base(serviceDeskInfo)
        {
        }

        /// <summary>
        ///     Converts <see cref="IDictionary{TKey,TValue}" /> data structures into <see cref="PSObject" /> structures. Renames key names and
        ///     converts lists of referenced values to PSObjects. This allows the returned data to be used in subsequent API
        ///     calls.
        /// </summary>
        /// <param name="resourceType">Type of the resource containing the fields.</param>
        /// <param name="values">response data.</param>
        /// <returns>a mapped PSObject instance.</returns>
        public PSObject Map(ResourceType resourceType, IDictionary<string, object> values)
        {
            var result = new PSObject();

            // Inserting at index 0 makes this the first, most specific type name of the object,
            // ahead of any names the PSObject already carries.
            var structureTypeName = "Evmeto.ManageEngine.ServiceDeskPlus." + resourceType.TypeName;
            result.TypeNames.Insert(0, structureTypeName);

            // The sequence is lazy, so the field conversions run only when AddRange enumerates it.
            IEnumerable<PSNoteProperty> mappedData = MapFieldValues(resourceType, values);

            result.Properties.AddRange(mappedData);

            // User-defined fields arrive nested under "udf_fields"; they are resolved against the
            // same resource type and flattened into the same object as the standard fields.
            if ( !values.TryGetValue("udf_fields", out var udfValues) )
            {
                return result;
            }

            mappedData = MapUserDefinedFields(resourceType, udfValues);
            result.Properties.AddRange(mappedData);

            return result;
        }

        /// <summary>
        /// Looks the field up by its raw Name. For a field carrying reference info, the value is
        /// reduced to the configured reference output instead of being returned raw.
        /// </summary>
        protected override object GetFieldValue(ResourceFieldInfo fieldInfo, object inputObject)
        {
            object value = GetValueOrDefault(inputObject, fieldInfo.Name);

            if ( value is null )
            {
                return null;
            }

            // For a reference field, the field's value is passed on to build the reference.
            if ( fieldInfo.ReferenceInfo is { } referenceInfo )
            {
                return FromReferredField(referenceInfo, value);
            }

            return value;
        }

        /// <summary>
        /// A "udf_fields" value that is not a string-keyed dictionary contributes no properties
        /// rather than failing.
        /// </summary>
        private IEnumerable<PSNoteProperty> MapUserDefinedFields(ResourceType resourceType, object value)
        {
            if ( !(value is IDictionary<string, object> userFieldDictionary) )
            {
                return Array.Empty<PSNoteProperty>();
            }

            return MapFieldValues(resourceType, userFieldDictionary);
        }

        /// <summary>
        /// Keys the resource type does not know are dropped, so extra response fields never become
        /// properties.
        /// </summary>
        private IEnumerable<PSNoteProperty> MapFieldValues(ResourceType resourceType, IDictionary<string, object> values)
        {
            foreach ( var (key, value) in values )
            {
                if ( !TryGetField(resourceType, key, out var fieldInfo) )
                {
                    continue;
                }

                object mappedData = Map(fieldInfo, value);

                yield return new PSNoteProperty(fieldInfo.DisplayName, mappedData);
            }
        }

        /// <summary>
        /// Converts one raw value according to the field's type; types not listed in the switch
        /// pass through unchanged.
        /// </summary>
        public object Map(ResourceFieldInfo fieldInfo, object value)
        {
            if ( value is null )
            {
                return null;
            }

            // A list is mapped element by element with the same field info and returned as a
            // deferred sequence. A string is not IEnumerable<object>, and neither is a
            // string-keyed dictionary, whose KeyValuePair elements are structs, so both fall
            // through to the switch.
            if ( value is IEnumerable<object> enumerableValue )
            {
                return enumerableValue.Select(x => Map(fieldInfo, x));
            }

            object result = value;

            switch ( fieldInfo.FieldType )
            {
                case ResourceFieldType.Boolean:
                    result = value.ConvertToBool();
                    break;
                case ResourceFieldType.String:
                case ResourceFieldType.Html:
                    result = value.ConvertToString();
                    break;
                case ResourceFieldType.Integer:
                    result = value.ConvertToInt();
                    break;
                case ResourceFieldType.Long:
                    result = value.ConvertToLong();
                    break;
                case ResourceFieldType.Double:
                    result = value.ConvertToDouble();
                    break;
                case ResourceFieldType.DateTime:
                    result = FromUnixTimeStamp(value);
                    break;
                case ResourceFieldType.TimeDiff:
                    result = FromTimeDiff(value);
                    break;
                case ResourceFieldType.Resolution:
                    result = FromResolution(result);
                    break;
                case ResourceFieldType.Reference:
                    result = FromReferredField(fieldInfo.ReferenceInfo, value);
                    break;
                case ResourceFieldType.ClosureInfo:
                case ResourceFieldType.OnHoldScheduler:
                case ResourceFieldType.ServiceApprovers:
                    result = FromFieldWithAttributes(fieldInfo, value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// The reference output mode picks the shape: the referenced item's display value, its
        /// primary key, or an object holding both. Any other mode yields null.
        /// </summary>
        protected object FromReferredField(ReferenceInfo referenceInfo,
                                           object value)
        {
            switch ( referenceInfo.OutputMode )
            {
                case ReferenceOutputMode.DisplayValue:
                    return GetDisplayValue(referenceInfo.ResourceType, value);
                case ReferenceOutputMode.PrimaryKey:
                    return GetPrimaryKey(referenceInfo.ResourceType, value);
                case ReferenceOutputMode.Both:
                    return CreateReferenceObject(referenceInfo.ResourceType, value);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a small object with two note properties, the primary key and the display value.
        /// Each is read from the value by the field's raw name and stored under its display name.
        /// </summary>
        protected virtual object CreateReferenceObject(ResourceType resourceType, object value)
        {
            var result = new PSObject();
            result.SetTypeInformation(resourceType);

            var primaryKeyFieldInfo = GetPrimaryKeyFieldInfo(resourceType);
            object primaryKey = GetValueOrDefault(value, primaryKeyFieldInfo.Name);

            result.AddNoteProperty(primaryKeyFieldInfo.DisplayName, primaryKey);

            ResourceFieldInfo displayValue = GetDisplayValueFieldInfo(resourceType);
            object displayValueData = GetValueOrDefault(value, displayValue.Name);

            result.AddNoteProperty(displayValue.DisplayName, displayValueData);

            return result;
        }

        /// <summary>
        /// Each attribute is read from the value by its raw name and passed back through Map, so
        /// nested attributes get their own conversion. For example, a DateTime attribute becomes a
        /// DateTimeOffset.
        /// </summary>
        private object FromFieldWithAttributes(ResourceFieldInfo fieldInfo, object value)
        {
            var result = new PSObject();
            foreach ( ResourceFieldInfo attribute in fieldInfo.Attributes )
            {
                object attributeValue = GetValueOrDefault(value, attribute.Name);
                object mappedValue = Map(attribute, attributeValue);
                result.AddNoteProperty(attribute.DisplayName, mappedValue);
            }

            return result;
        }

        /// <summary>
        /// Non-dictionary input and a missing or null "content" entry both give an empty string,
        /// never null.
        /// </summary>
        private static string FromResolution(object value)
        {
            if ( !(value is IDictionary<string, object> resolutionDict) )
            {
                return string.Empty;
            }

            // Will return string.Empty if no value is set
            return resolutionDict.GetValueOrDefault("content")
                                 .ConvertTo<string>() ?? string.Empty;
        }

        /// <summary>
        /// Int, long and string inputs are taken as milliseconds, so 90000 becomes 00:01:30. A
        /// dictionary is read as hours, minutes and seconds, with 0 for missing entries, so {hours:
        /// 2, minutes: 15} gives 02:15:00. Any other shape gives null.
        /// </summary>
        private static TimeSpan? FromTimeDiff(object value)
        {
            if ( value is int intValue )
            {
                return TimeSpan.FromMilliseconds(intValue);
            }

            if ( value is long longValue )
            {
                return TimeSpan.FromMilliseconds(longValue);
            }

            if ( value is string stringValue )
            {
                return TimeSpan.FromMilliseconds(stringValue.ConvertToLong());
            }

            if ( !(value is IDictionary<string, object> tickDict) )
            {
                return default;
            }

            int hours = tickDict.GetValueOrDefault("hours", 0)
                                .ConvertToInt();

            int minutes = tickDict.GetValueOrDefault("minutes", 0)
                                  .ConvertToInt();

            int seconds = tickDict.GetValueOrDefault("seconds", 0)
                                  .ConvertToInt();

            return new TimeSpan(hours, minutes, seconds);
        }

        /// <summary>
        /// Only a dictionary with a "value" entry readable as a long is accepted. That number is
        /// added as milliseconds to UnixEpoch, so 86400000 gives one day after it. Anything else
        /// gives null.
        /// </summary>
        private static DateTimeOffset? FromUnixTimeStamp(object value)
        {
            if ( !(value is IDictionary<string, object> tickDict) )
            {
                return default(DateTimeOffset?);
            }

            if ( !tickDict.TryGetValue("value", out long ticks) )
            {
                return default(DateTimeOffset?);
            }

            return UnixEpoch.AddMilliseconds(ticks);
        }
    }
}
