/*
 * Publishes query results with one Publish call per record, followed by the returned count and the
 * total count.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Publisher
{
    public class GetObjectPublisher : IPublisher
    {
        protected BusinessObject BusinessObject { get; }
        protected ICollection<SortedDictionary<string, object>> Records { get; }
        protected int TotalCount { get; }

        public GetObjectPublisher(BusinessObject businessObject, ICollection<SortedDictionary<string, object>> records, int totalCount)
        {
            BusinessObject = businessObject;
            Records = records;
            TotalCount = totalCount;
        }

        public void Publish(IActivityResponse response)
        {
            foreach (var record in Records)
            {
                var po = new Dictionary<string, object>();

                foreach (var field in BusinessObject.Fields)
                {
                    if (record.TryGetValue(field.Name, out var value))
                    {
                        // Values are read by field Name, converted by IvantiOutputValueMapper for
                        // that field and published under DisplayName; fields missing from the
                        // record are left out.
                        po.Add(field.DisplayName, IvantiOutputValueMapper.FromIvanti(value, field));
                    }
                }
                response.Publish(po);
            }

            response.Publish("Object Count", Records.Count);
            // A zero total with exactly one record is reported as 1; otherwise TotalCount passes
            // through, so three records with a total of 0 still report 0.
            response.Publish("Total Object Count", Records.Count == 1 && TotalCount == 0 ? 1 : TotalCount);
        }
    }
}
