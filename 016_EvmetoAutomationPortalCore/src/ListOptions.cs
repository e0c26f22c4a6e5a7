using System.Collections.Generic;

namespace Evmeto.AutomationPortal.Core
{
    /// <summary>
    /// Options of a listing: query filters (filter.{name}.{operator}), sort, limit and active-only.
    /// </summary>
    public sealed class ListOptions
    {
        public IDictionary<string, object> Filters { get; } = new Dictionary<string, object>();
        public int? Limit { get; set; }
        public string OrderBy { get; set; }
        public bool Descending { get; set; }
        public bool ActiveOnly { get; set; }
    }
}
