/*
 * Writes query results to the Orchestrator response: each record becomes one dictionary from
 * output name to value, published in turn, followed by the record count under "Number of Records".
 * Which attributes appear comes from the publish list given at construction, and lookup and
 * date-time output names come from AttributeOutputDesigner. Start and end are logged through the
 * execute context's logger.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher

{
    public class RecordPublisher : IPublisher
    {
        private readonly IEnumerable<EntityOutputRec> _records;
        private readonly IEntityInfo _entity;
        private readonly IList<IAttributeInfo> _publishAttributes;
        private readonly IExecuteContext _ctx;

		public RecordPublisher(IEnumerable<EntityOutputRec> records, IEntityInfo entity, IList<IAttributeInfo> publishAttributes, IExecuteContext ctx)
        {
            _records = records;
            _entity = entity;
            _publishAttributes = publishAttributes;
            _ctx = ctx;
        }

        public void Publish(IActivityResponse response)
        {
            _ctx.Logger.LogInfo("Start Publish " + _entity.LogicalName + " records");

            var counter = 0;

            // Records are enumerated once, here, so a lazily produced sequence runs during
            // publishing; counter ends equal to the number of dictionaries published, 0 for no
            // records.
            foreach (var rec in _records)
            {
                var data = new Dictionary<string, object>();
                // Output names must be distinct within one record, because Dictionary.Add throws
                // ArgumentException on a duplicate key.
                foreach (var attr in _publishAttributes)
                {
                    if (AttributeType.IsEntityRefType(attr.AttributeType))
                    {
                        // A lookup yields two outputs: the attribute's Value under the id name and
                        // its FriendlyValue under the friendly name.
                        data.Add(AttributeOutputDesigner.EntityRefIdName(attr), GetEntityRefIdValue(rec, attr.LogicalName));
                        data.Add(AttributeOutputDesigner.EntityRefFriendlyName(attr), GetEntityRefFriendlyValue(rec, attr.LogicalName));
                    }
                    else if (AttributeType.DateTime == attr.AttributeType)
                    {
                        // No behaviour info or UserLocal behaviour gives two outputs, one
                        // converted to local time and one raw under the UTC name; any other
                        // behaviour gives a single raw value.
                        if (attr.DateTimeBehavior == null)
                        {
                            data.Add(AttributeOutputDesigner.DateTimeName(attr), GetDateTimeValueLocal(rec, attr.LogicalName));
                            data.Add(AttributeOutputDesigner.DateTimeNameUtc(attr), GetDateTimeValue(rec, attr.LogicalName));
                        }
                        else if (attr.DateTimeBehavior == DateTimeBehaviorInfo.UserLocal)
                        {
                            data.Add(AttributeOutputDesigner.DateTimeName(attr), GetDateTimeValueLocal(rec, attr.LogicalName));
                            data.Add(AttributeOutputDesigner.DateTimeNameUtc(attr), GetDateTimeValue(rec, attr.LogicalName));
                        }
                        else
                        {
                            data.Add(AttributeOutputDesigner.DateTimeName(attr), GetDateTimeValue(rec, attr.LogicalName));
                        }
                    }
                    else
                    {
                        data.Add(attr.DisplayName, GetOutputValue(rec, attr.LogicalName));
                    }
                }
                response.Publish(data);
                counter++;
            }
            response.Publish("Number of Records", counter);
            _ctx.Logger.LogInfo("End Publish " + _entity.LogicalName + " records");
        }

        private static object GetDateTimeValue (EntityOutputRec record, string attr)
        {
            return GetOutputValue(record, attr);
        }

        /// <summary>
        /// ToLocalTime treats an Unspecified kind as UTC, so 12:00 becomes 14:00 on a server at
        /// UTC+2; non-DateTime values, including null, pass through.
        /// </summary>
        private static object GetDateTimeValueLocal(EntityOutputRec record, string attr)
        {
            object outputValue = GetOutputValue(record, attr);
            return outputValue is DateTime ? ((DateTime)outputValue).ToLocalTime() : outputValue;
        }

        private static object GetDateTimeValueUtc(EntityOutputRec record, string attr)
        {
            object outputValue = GetOutputValue(record, attr);
            return outputValue is DateTime ? ((DateTime)outputValue).ToUniversalTime() : outputValue;
        }

        private static object GetEntityRefFriendlyValue(EntityOutputRec record, string attr)
        {
            AttributeOutputValue output = GetAttributeValue(record, attr);
            return output != null ? output.FriendlyValue : null;
        }

        private static object GetEntityRefIdValue(EntityOutputRec record, string attr)
        {
            return GetOutputValue(record, attr);
        }

        private static object GetOutputValue(EntityOutputRec record, string attr)
        {
            var output = GetAttributeValue(record, attr);
            return output != null ? output.Value : null;
        }

        /// <summary>
        /// Checks AttributeKeys first, so an attribute missing from the record gives null and its
        /// outputs are published as null instead of reaching the indexer.
        /// </summary>
        private static AttributeOutputValue GetAttributeValue(EntityOutputRec record, string attr)
        {
            return record.AttributeKeys.Contains(attr) ? record[attr] : null;

        }
    }
}
