using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Autotask.Metadata
{
    /// <summary>
    /// A query of one entity. Without filters of its own it asks for every record (id at least 0);
    /// a Limit above 0 caps the records of the page.
    /// </summary>
    public class GetResourceInfo
    {
        public GetResourceInfo(Entity entity)
        {
            Entity = entity;
            Filters = new List<Filter> { new Filter(entity.IdField) { Op = Filter.Operator.GreaterThanOrEqual, Value = 0 } };
        }

        public Entity Entity { get; }
        public int Limit { get; set; }
        public List<Filter> Filters { get; set; }

        public Dictionary<string, object> ToJsonObject()
        {
            var query = new Dictionary<string, object> { { "filter", Filters.Select(f => f.ToJsonObject()).ToList() } };
            if (Limit > 0)
            {
                query.Add("maxRecords", Limit);
            }

            return query;
        }
    }

    public class GetResourceResponse
    {
        public SortedDictionary<string, object> Record { get; set; }
    }

    public class GetResourcesResponse
    {
        public List<SortedDictionary<string, object>> Records { get; set; }
        public int Count { get; set; }
    }
}
