using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Autotask.Service;

namespace Evmeto.IntegrationLibrary.Autotask.Metadata
{
    /// <summary>
    /// One condition of a query: {"op", "field", "value"}, with "udf": true on a user-defined field.
    /// </summary>
    public class Filter
    {
        public Filter(IField field)
        {
            Field = field;
        }

        /// <summary>
        /// Each member maps to a wire name in OpName; a member added here without a case there
        /// throws when the filter is serialized.
        /// </summary>
        public enum Operator
        {
            Equals,
            NotEqual,
            LessThan,
            GreaterThan,
            LessThanOrEqual,
            GreaterThanOrEqual,
            Contains,
            NotContains,
            BeginsWith
        }

        public IField Field { get; }
        public Operator Op { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// Example: Op Contains on user-defined field "Title" with value "x" gives
        /// {"op":"contains","field":"Title","value":"x","udf":true}. A standard field gets no "udf"
        /// key at all, not false.
        /// </summary>
        public Dictionary<string, object> ToJsonObject()
        {
            var filter = new Dictionary<string, object> { { "op", OpName }, { "field", Field.Name }, { "value", Value } };
            if (Field.IsUserDefined)
            {
                filter.Add("udf", true);
            }

            return filter;
        }

        private string OpName
        {
            get
            {
                switch (Op)
                {
                    case Operator.Equals: return "eq";
                    case Operator.NotEqual: return "noteq";
                    case Operator.LessThan: return "lt";
                    case Operator.GreaterThan: return "gt";
                    case Operator.LessThanOrEqual: return "lte";
                    case Operator.GreaterThanOrEqual: return "gte";
                    case Operator.Contains: return "contains";
                    case Operator.NotContains: return "notContains";
                    case Operator.BeginsWith: return "beginsWith";
                }

                // Reached only by a value outside the defined members, such as (Operator)42.
                throw new AutotaskServiceException($"Filter operator: {Op} is not a valid operator.");
            }
        }
    }
}
