/*
 * Converts caller-supplied field values into the dynamic objects the service desk expects. The
 * public Map walks the name/value pairs, resolves each name to field metadata through the base
 * class and converts the value according to that field's type. User-defined fields are collected
 * separately and nested under "udf_fields". Composite values (on-hold scheduler, closure info) can
 * arrive as typed objects, string-keyed dictionaries, PSObjects or Hashtables; the last three are
 * turned into a dictionary and mapped attribute by attribute, which recurses back into Map.
 * References become an object carrying either the primary key or the display value of the referred
 * resource.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.ServiceDeskPlus.Core
{
    /// <summary>
    /// Field metadata comes from the base class through GetFieldInfo, GetPrimaryKeyFieldInfo and
    /// GetDisplayValueFieldInfo; this class only shapes the outgoing values.
    /// </summary>
    internal class OutgoingDataMap : ResourceDataMapBase
    {
        public OutgoingDataMap(ServiceDeskInfo serviceDeskInfo) : base(serviceDeskInfo) { }

        /// <summary>
        /// Input keys are resolved by GetFieldInfo, and output keys are the resolved
        /// fieldInfo.Name, so the caller's naming never reaches the output. ExpandoObject is used
        /// so the result behaves as an object whose members are those keys. For example, one
        /// standard field and one user-defined field yield the standard field at top level plus
        /// udf_fields holding the other.
        /// </summary>
        public object Map(ResourceType resourceType, IDictionary<string, object> values)
        {
            IDictionary<string, object> fields = new ExpandoObject();
            // Left null until a user-defined field turns up, so "udf_fields" is added only when at
            // least one such field was supplied.
            IDictionary<string, object> userDefinedFields = null;
            foreach ((string inputName, object inputValue) in values)
            {
                ResourceFieldInfo fieldInfo = GetFieldInfo(resourceType, inputName);
                object outputValue = Map(fieldInfo, inputValue);
                if (fieldInfo.IsUserDefined)
                {
                    userDefinedFields = userDefinedFields ?? new ExpandoObject();
                    userDefinedFields[fieldInfo.Name] = outputValue;
                }
                else
                {
                    // If two input names resolve to the same output name, the later one overwrites
                    // the earlier.
                    fields[fieldInfo.Name] = outputValue;
                }
            }

            if (userDefinedFields != null)
            {
                fields["udf_fields"] = userDefinedFields;
            }

            return fields;
        }

        /// <summary>
        /// A null value passes through as null. A string is not an IEnumerable&lt;object&gt; (char
        /// is a value type), so it reaches the switch rather than being split. The Select is
        /// deferred: each element is converted only when the returned sequence is enumerated.
        /// </summary>
        public object Map(ResourceFieldInfo field, object value)
        {
            try
            {
                if (value == null) return null;
                if (value is IEnumerable<object> enumerableValue) return enumerableValue.Select(x => Map(field, x));

                switch (field.FieldType)
                {
                    case ResourceFieldType.Boolean: return value.ConvertToBool();
                    case ResourceFieldType.String:
                    case ResourceFieldType.Html: return value.ConvertToString();
                    case ResourceFieldType.Integer: return value.ConvertToInt();
                    case ResourceFieldType.Long: return value.ConvertToLong();
                    case ResourceFieldType.Double: return value.ConvertToDouble();
                    case ResourceFieldType.DateTime: return ConvertToDateTime(value);
                    case ResourceFieldType.TimeDiff: return ToTimeDiff(value);
                    case ResourceFieldType.OnHoldScheduler: return ToOnHoldScheduler(value);
                    case ResourceFieldType.ClosureInfo: return ToClosureInfo(value);
                    // The target resource type comes from the field's ReferenceInfo, not from the
                    // resource being mapped.
                    case ResourceFieldType.Reference: return ToReferredField(field.ReferenceInfo.ResourceType, value);
                    case ResourceFieldType.Resolution: return ToResolution(value);
                    // Field types without a converter are sent unchanged.
                    default: return value;
                }
            }
            catch (Exception e)
            {
                // Any conversion error, including one thrown by a nested ToReferredField or
                // attribute mapping, is rethrown with the field and the inner message combined.
                throw new ServiceDeskPlusException($"Failed to to convert value for field '{field}'. {e.Message}");
            }
        }

        /// <summary>
        /// Input objects are read by the field's display name, while output uses fieldInfo.Name.
        /// </summary>
        protected override object GetFieldValue(ResourceFieldInfo fieldInfo, object inputObject)
            => GetValueOrDefault(inputObject, fieldInfo.DisplayName);

        /// <summary>
        /// Converts the command line date and time values to Unix time (time elapsed since 1 Jan 1970 UTC).
        /// </summary>
        /// <param name="value">Command-line date and time value.</param>
        /// <returns>Milliseconds elapsed since 1970.1.1 00:00:00 (UTC)</returns>
        private static object ConvertToDateTime(object value)
            => new { value = value.ConvertToDateTime().ToUnixTimeInMilliseconds() };

        /// <summary>
        /// A typed OnHoldSchedulerInfo is built by hand. The other accepted shapes are mapped
        /// through the attributes declared for the request's "onhold_scheduler" field.
        /// </summary>
        private object ToOnHoldScheduler(object value)
        {
            switch (value)
            {
                case OnHoldSchedulerInfo onHoldSchedulerInfo:
                    dynamic obj = new ExpandoObject();
                    // Produces the same { value = milliseconds } wrapper used for DateTime fields.
                    obj.scheduled_time = ConvertToDateTime(onHoldSchedulerInfo.ScheduledTime);
                    obj.comments = onHoldSchedulerInfo.Comments;
                    obj.held_by = ToReferredField(ResourceTypes.User, onHoldSchedulerInfo.HeldBy);
                    obj.change_to_status = ToReferredField(ResourceTypes.Status, onHoldSchedulerInfo.ChangeToStatus);
                    return obj;

                case IDictionary<string, object> dictionary:
                    return MapToFieldWithAttributes(ResourceTypes.Request, "onhold_scheduler", dictionary);

                case PSObject psObject:
                    return MapToFieldWithAttributes(ResourceTypes.Request, "onhold_scheduler", psObject);

                case Hashtable hashtable:
                    return MapToFieldWithAttributes(ResourceTypes.Request, "onhold_scheduler", hashtable);

                default: throw new ServiceDeskPlusException($"Cannot convert {value} to SeviceDesk Plus onhold scheduler.");
            }
        }

        /// <summary>
        /// The PSObject and Hashtable overloads first convert their input to a string-keyed
        /// dictionary. Every path ends in the attribute-mapping overload that takes a
        /// ResourceFieldInfo and a dictionary.
        /// </summary>
        private object MapToFieldWithAttributes(ResourceType resourceType, string fieldName, IDictionary<string, object> dictionary)
        {
            ResourceFieldInfo fieldInfo = GetFieldInfo(resourceType, fieldName);
            return MapToFieldWithAttributes(fieldInfo, dictionary);
        }

        private object MapToFieldWithAttributes(ResourceFieldInfo fieldInfo, PSObject inputObject)
        {
            IDictionary<string, object> values = inputObject.ToDictionary();
            return MapToFieldWithAttributes(fieldInfo, values);
        }

        private object MapToFieldWithAttributes(ResourceType resourceType, string fieldName, PSObject inputObject)
        {
            IDictionary<string, object> values = inputObject.ToDictionary();
            return MapToFieldWithAttributes(resourceType, fieldName, values);
        }

        private object MapToFieldWithAttributes(ResourceFieldInfo fieldInfo, Hashtable values)
        {
            IDictionary<string, object> dictionary = values.ToDictionary();
            return MapToFieldWithAttributes(fieldInfo, dictionary);
        }

        private object MapToFieldWithAttributes(ResourceType resourceType, string fieldName, Hashtable values)
        {
            IDictionary<string, object> dictionary = values.ToDictionary();
            return MapToFieldWithAttributes(resourceType, fieldName, dictionary);
        }

        /// <summary>
        /// Iterates over the field's declared attributes, not over the dictionary's keys. Input
        /// keys matching no attribute display name are dropped. A missing attribute gets null from
        /// GetValueOrDefault, which Map passes through, so every declared attribute name appears in
        /// the output.
        /// </summary>
        private object MapToFieldWithAttributes(ResourceFieldInfo fieldInfo, IDictionary<string, object> dictionary)
        {
            IDictionary<string, object> outputValues = new ExpandoObject();
            foreach (ResourceFieldInfo attribute in fieldInfo.Attributes)
            {
                object inputValue = dictionary.GetValueOrDefault(attribute.DisplayName);
                object outputValue = Map(attribute, inputValue);
                outputValues[attribute.Name] = outputValue;
            }

            return outputValues;
        }

        private object ToClosureInfo(object value)
        {
            switch (value)
            {
                // The typed ClosureInfo path sets the output names directly instead of looking
                // them up from attribute metadata.
                case ClosureInfo closureInfo:
                    dynamic obj = new ExpandoObject();
                    obj.requester_ack_comments = closureInfo.RequesterComments;
                    obj.closure_comments = closureInfo.ClosureComments;
                    obj.requester_ack_comments = closureInfo.RequesterComments;
                    obj.requester_ack_resolution = closureInfo.IsResolutionAcknowledged;

                    // closure_code is omitted entirely when the closure code is null or empty,
                    // rather than being sent as an empty reference.
                    if (closureInfo.ClosureCode.IsNotNullOrEmpty())
                    {
                        obj.closure_code = ToReferredField(ResourceTypes.ClosureCode, closureInfo.ClosureCode);
                    }

                    return obj;

                case IDictionary<string, object> dictionary:
                    return MapToFieldWithAttributes(ResourceTypes.Request, "closure_info", dictionary);

                case Hashtable hashtable:
                    return MapToFieldWithAttributes(ResourceTypes.Request, "closure_info", hashtable);

                case PSObject psObject:
                    return MapToFieldWithAttributes(ResourceTypes.Request, "closure_info", psObject);

                default: throw new ServiceDeskPlusException($"Cannot convert {value} to SeviceDesk Plus closure info.");
            }
        }

        /// <summary>
        /// Dispatches on the shape of the value. A PSObject that wraps a string is handled as that
        /// string. Any other type falls to default and yields null; an integer 42 (not the string
        /// "42") therefore produces no reference at all.
        /// </summary>
        private object ToReferredField(ResourceType resourceType, object value)
        {
            switch (value)
            {
                case string displayNameOrId:
                    return ToReferredField(resourceType, displayNameOrId);
                case IDictionary<string, object> dictionary:
                    return ToReferredField(resourceType, dictionary);
                case Hashtable hashtable:
                    return ToReferredField(resourceType, hashtable.ToDictionary<string, object>());
                case PSObject psObject:
                    if (psObject.BaseObject?.GetType() == typeof(string))
                        return ToReferredField(resourceType, (string)psObject.BaseObject);
                    return ToReferredField(resourceType, psObject.ToDictionary());
                default:
                    return null;
            }
        }

        /// <summary>
        /// A string holding an integer is taken as an id, anything else as a display value. The
        /// value is kept as a string in both cases. For example, "42" gives { &lt;primary key
        /// name&gt; = "42" }, and "Open" gives { &lt;display value name&gt; = "Open" }.
        /// </summary>
        private object ToReferredField(ResourceType resourceType, string value)
        {
            IDictionary<string, object> result = new ExpandoObject();
            if (value.IsIntegerNumber())
            {
                ResourceFieldInfo pkField = GetPrimaryKeyFieldInfo(resourceType);
                result[pkField.Name] = value;
                return result;
            }

            ResourceFieldInfo displayValueField = GetDisplayValueFieldInfo(resourceType);
            result[displayValueField.Name] = value;
            return result;
        }

        /// <summary>
        /// Keys are matched against display names and written under field names. The primary key
        /// wins when both are present. If neither key is found, an invalid-reference exception is
        /// thrown.
        /// </summary>
        private object ToReferredField(ResourceType resourceType, IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(values, nameof(values));

            IDictionary<string, object> output = new ExpandoObject();
            ResourceFieldInfo pkField = GetPrimaryKeyFieldInfo(resourceType);
            if (values.TryGetValue(pkField.DisplayName, out object value))
            {
                output[pkField.Name] = value;
                return output;
            }

            ResourceFieldInfo displayValueField = GetDisplayValueFieldInfo(resourceType);
            if (values.TryGetValue(displayValueField.DisplayName, out value))
            {
                output[displayValueField.Name] = value;
                return output;
            }

            throw ExceptionFactory.InvalidResourceReference(resourceType);
        }

        /// <summary>
        /// The value's string form is wrapped in a paragraph tag; for example, "Restarted" becomes
        /// content "&lt;p&gt;Restarted&lt;/p&gt;".
        /// </summary>
        private static object ToResolution(object value)
        {
            dynamic result = new ExpandoObject();
            result.content = $"<p>{value}</p>";
            return result;
        }

        private object ToTimeDiff(object value)
        {
            var timeSpan = value.ConvertToTimeSpan();
            dynamic result = new ExpandoObject();
            // Only hours, minutes and seconds are sent; whole days are counted into the hours. For example, 1:30:15 gives
            // hours 1, minutes 30 and seconds 15.
            result.hours = (int)timeSpan.TotalHours;
            // Minutes and Seconds are components, not totals. With TotalHours that gives
            // 1.02:05:09 as hours 26, minutes 5, seconds 9.
            result.minutes = timeSpan.Minutes;
            // Milliseconds are dropped, and the hours cast truncates toward zero.
            result.seconds = timeSpan.Seconds;
            return result;
        }
    }
}
