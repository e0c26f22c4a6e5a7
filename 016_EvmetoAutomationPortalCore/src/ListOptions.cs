using System.Collections.Generic;

namespace Evmeto.AutomationPortal.Core
{
    /// <summary>
    /// Options of a listing: query filters (filter.{name}.{operator}), sort, limit and active-only.
    /// </summary>
    public sealed class ListOptions
    {
        public ListFilters Filters { get; } = new ListFilters();
        public int? Limit { get; set; }
        public string OrderBy { get; set; }
        public bool Descending { get; set; }
        public bool ActiveOnly { get; set; }
    }

    /// <summary>
    /// Query filters by parameter name; a filter added again replaces the earlier value.
    /// </summary>
    public sealed class ListFilters : Dictionary<string, object>
    {
        public void AddRange(IEnumerable<KeyValuePair<string, object>> filters)
        {
            foreach (var filter in filters)
                this[filter.Key] = filter.Value;
        }
    }
}
