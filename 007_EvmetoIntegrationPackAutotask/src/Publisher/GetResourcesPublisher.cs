/*
 * Publishes a Get query's records as one activity item each, keyed by field display name, followed
 * by a single "Resource Count" value. Standard fields are read from the record itself and
 * user-defined fields from its nested "userDefinedFields" map. Both are matched to the field's
 * name without regard to case and converted through OutputValueMapper.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Publisher
{
    // ReSharper disable once UnusedMember.Global
    public class GetResourcesPublisher : IPublisher
    {
        protected Entity Entity {get; }
        protected ICollection<SortedDictionary<string, object>> Records { get; }
        protected int TotalCount { get; }

        // ReSharper disable once UnusedMember.Global
        public GetResourcesPublisher(Entity entity, ICollection<SortedDictionary<string, object>> records, int totalCount)
        {
            Entity = entity;
            Records = records;
            TotalCount = totalCount;
        }

        public void Publish(IActivityResponse response)
        {
            foreach (var record in Records)
            {
                var itemData = new Dictionary<string, object>();
                foreach (var field in Entity.Fields.Where(f => !f.IsUserDefined))
                {
                    itemData.Add(field.DisplayName, GetFieldValue(record, field));
                }

                // User-defined fields are added only when the record has this key and its value is
                // a SortedDictionary; otherwise the item has no entries for them.
                if (record.TryGetValue("userDefinedFields", out var udfs))
                {
                    var userDefinedFields = udfs as SortedDictionary<string, object>;
                    foreach (var field in Entity.Fields.Where(f => f.IsUserDefined))
                    {
                        if (userDefinedFields != null)
                        {
                            itemData.Add(field.DisplayName, GetFieldValue(userDefinedFields, field));
                        }
                    }
                }

                response.Publish(itemData);
            }

            // The count is passed in by the caller rather than computed from Records;
            // GetResourceCmd passes the query response's count.
            response.Publish("Resource Count", TotalCount);
        }

        private static object GetFieldValue(SortedDictionary<string, object> record, IField field)
        {
            var recordFieldKey = record.Keys.FirstOrDefault(k => k.Equals(field.Name, System.StringComparison.OrdinalIgnoreCase));
            // A field missing from the record is published as null instead of being skipped.
            if (recordFieldKey == null)
            {
                return null;
            }

            if (!record.TryGetValue(recordFieldKey, out var value))
            {
                return null;
            }

            return OutputValueMapper.FromAutotask(value, field);
        }

    }
}
