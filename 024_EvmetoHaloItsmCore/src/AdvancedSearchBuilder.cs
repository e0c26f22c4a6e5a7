using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    /// <summary>
    /// Builds the value of the "advanced_search" query parameter: a JSON array of filters, each a
    /// field name, an API filter type (FilterType) and a value.
    /// </summary>
    public sealed class AdvancedSearchBuilder
    {
        private readonly List<Filter> _filters = new List<Filter>();

        /// <summary>
        /// The returned filter joins the list only when one of its comparison methods is called. A
        /// filter left without a comparison is never sent.
        /// </summary>
        public IAdvancedSearchFilterBuilder Add(string filterName)
        {
            return new Filter(filterName, _filters);
        }

        public string Build()
        {
            // This writes only the three JSON-named properties of each filter. With no filters it
            // yields "[]".
            return JsonSerializer.Serialize(_filters);
        }

        private sealed class Filter : IAdvancedSearchFilterBuilder
        {
            private readonly List<Filter> _filters;

            public Filter(string name, List<Filter> filters)
            {
                Name = name;
                _filters = filters;
            }

            [JsonPropertyName("filter_name")]
            public string Name { get; }

            [JsonPropertyName("filter_type")]
            public int Type { get; private set; }

            [JsonPropertyName("filter_value")]
            public object Value { get; private set; }

            public void EqualTo(object value) => Set(FilterType.EqualTo, value);
            public void NotEqualTo(object value) => Set(FilterType.NotEqualTo, value);
            public void Like(object value) => Set(FilterType.Like, value);
            public void NotLike(object value) => Set(FilterType.NotLike, value);
            public void GreaterThan(object value) => Set(FilterType.GreaterThan, value);
            public void GreaterThanOrEqual(object value) => Set(FilterType.GreaterThanOrEqualTo, value);
            public void LessThan(object value) => Set(FilterType.LessThan, value);
            public void LessThanOrEqual(object value) => Set(FilterType.LessThanOrEqualTo, value);

            /// <summary>
            /// Calling a second comparison on the same filter adds the same object again, so both
            /// entries carry the last type and value.
            /// </summary>
            private void Set(FilterType type, object value)
            {
                // The enum is stored as its number, so filter_type goes out as an integer code.
                Type = (int)type;
                Value = value;
                _filters.Add(this);
            }
        }
    }
}
