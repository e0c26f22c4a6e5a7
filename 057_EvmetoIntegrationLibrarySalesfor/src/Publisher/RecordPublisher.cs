using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Service.Data;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher
{
    /// <summary>
    /// Publishes SObject records
    /// </summary>
    public class RecordPublisher : IPublisher
    {
        /// <summary>
        /// Enumerated only once, in Publish, so a lazy sequence runs a single time.
        /// </summary>
        private readonly IEnumerable<IDictionary<string, object>> _records;
        private readonly ObjectInfo _obj;
        private readonly IList<FieldInfo> _publishFields;
        private readonly IExecuteContext _ctx;

        // Map of field name to ReferencePicklist to help with multiple ref field to same object
        private readonly IDictionary<string, ReferencePicklist> _picklistMap = new Dictionary<string, ReferencePicklist>();

        // Map of object name to ObjectInfo
        private readonly IDictionary<string, ObjectInfo> _objectInfoMap = new Dictionary<string, ObjectInfo>();

        /// <summary>
        /// The caches below live as long as this instance, so each lookup is fetched at most once
        /// per publisher.
        /// </summary>
        public RecordPublisher(IEnumerable<IDictionary<string, object>> records, ObjectInfo obj, IList<FieldInfo> publishFields, IExecuteContext ctx)
        {
            _records = records;
            _obj = obj;
            _publishFields = publishFields;
            _ctx = ctx;
        }

        public void Publish(IActivityResponse response)
        {
            int recCount = 0;
            foreach (var record in _records)
            {
                var publishRecord = new Dictionary<string, object>();
                foreach (var field in _publishFields)
                {
                    // A supported reference field yields up to two outputs (an ID and a name)
                    // instead of one value keyed by its label.
                    if (field.IsSupportedRefField())
                    {
                        AddRefFieldValues(publishRecord, field, _obj, record);
                    }
                    else
                    {
                        // Dictionary.Add throws if two publish fields share a label, or if a label
                        // clashes with a reference output name.
                        publishRecord.Add(field.Label, GetFieldValue(record, field));
                    }
                }

                // Every record is published separately with the same set of keys, and the count
                // follows after the last one.
                response.Publish(publishRecord);
                recCount++;
            }

            // Published even when there are no records, with a value of 0.
            response.Publish("Number of Records", recCount);
        }

        private void AddRefFieldValues(IDictionary<string, object> publishRecord, FieldInfo field, ObjectInfo obj, IDictionary<string, object> record)
        {
            string refId, refValue;
            // Both out values stay null when the field value is null. refValue also stays null
            // when no picklist is found.
            GetRefFieldValues(field, obj, record, out refId, out refValue);

            // The Picklist doesn't know about the object, so it can't choose the right ID or Name field. Do it here instead.
            string targetObj = field.GetTargetObj();
            var objectDetails = GetObjectDetails(targetObj);
            string fieldName = FieldDesigner.RefOutputIdFieldName(field, objectDetails);
            // An empty output name means no output is designed for this part, so the value is left
            // out.
            if (!fieldName.IsNullOrEmpty()) publishRecord.Add(fieldName, refId);

            fieldName = FieldDesigner.RefOutputNameFieldName(field, objectDetails);
            if (!fieldName.IsNullOrEmpty()) publishRecord.Add(fieldName, refValue);
        }

        private void GetRefFieldValues(FieldInfo field, ObjectInfo obj, IDictionary<string, object> record, out string refId, out string refValue)
        {
            refId = null;
            refValue = null;

            var fieldValue = GetFieldValue(record, field);
            // Returns before any picklist lookup, so null references never call the data provider.
            if (fieldValue == null) return;

            refId = fieldValue.ToString();

            var picklist = GetRefFieldPicklist(field, obj);
            if (picklist == null) return;

            refValue = picklist.GetItemDisplayValue(refId);
        }

        private static object GetFieldValue(IDictionary<string, object> record, FieldInfo field)
        {
            // Indexing throws KeyNotFoundException when the record lacks the field. A key that is
            // present with a null value returns null.
            object value = record[field.Name];
            if (value == null) return null;

            if (field.Type == "reference")
            {
                // If display is reference then we've been showing name and id for a given id (eg. name by id for Account reference)
                return value;
            }

            if (field.Type == "datetime")
            {
                // Salesforce always shows as UTC. But when we get a DateTime value from the API we're told whether it's UTC or local 
                // (This is the 'bIsZulu' argument to DeserializeDateTime in Salesforce.dll)
                // When bIsZulu is true, the API gives the correct UTC value that corresponds to the local time shown in Salesforce. 
                // When bIsZulu is false, the API gives a UTC value that is NOT the corresponding UTC time, it's the UTC time that would be needed to display the value in the Salesforce time zone.
                // We don't know the local time zone in Orchestrator, so we've got to convert to DateTimeKind.Local explicitly.
                return DateTime.Parse(value.ToString()).ToLocalTime();
            }

            if (field.Type == "time")
            {
                // Time fields publish only the UTC time of day, as a TimeSpan with no date part.
                return DateTime.Parse(value.ToString()).ToUniversalTime().TimeOfDay;
            }

            if (field.Type == "date")
            {
                // DateTime.Parse uses the current culture, and the time portion is dropped.
                return DateTime.Parse(value.ToString()).Date;
            }

            if (field.Type == "address" || field.Type == "complexvalue")
            {
                var ser = new JavaScriptSerializer();
                // Nested values are flattened to a JSON string so they can be published as a
                // single value.
                return ser.Serialize(value);
            }

            if (FieldType.IsPicklistType(field.Type))
            {
                // Publishes the label shown for the picklist value rather than the stored API
                // value.
                return field.GetPicklistLabel(value.ToString());
            }

            return value;
        }

        private ObjectInfo GetObjectDetails(string objType)
        {
            // A null result is returned without being cached.
            if (objType.IsNullOrEmpty()) return null;

            if (_objectInfoMap.ContainsKey(objType)) return _objectInfoMap[objType];

            // A null result from the schema provider is cached as well, so it is not asked again
            // for that type.
            var objDetails = _ctx.SchemaProvider.GetObjectDetails(objType);
            _objectInfoMap.Add(objType, objDetails);
            return objDetails;
        }

        private ReferencePicklist GetRefFieldPicklist(FieldInfo field, ObjectInfo obj)
        {
            // The cache is keyed by field name alone and ignores obj, which assumes one object per
            // publisher.
            if (_picklistMap.ContainsKey(field.Name))
            {
                return _picklistMap[field.Name];
            }
            var picklist = _ctx.DataProvider.GetRefFieldPicklist(obj, field);
            _picklistMap.Add(field.Name, picklist);
            return picklist;
        }
    }

}
