using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.Schema.Tooling
{
    /// <summary>
    /// A LookupFilter record of the Tooling API: the filter that restricts which target records a
    /// reference field may point to.
    /// </summary>
    public class LookupFilters
    {
        public bool Active { get; set; }
        public LookupFilterMetadata Metadata { get; set; }

        public class LookupFilterMetadata
        {
            /// <summary>
            /// e.g. "1 AND (2 OR 3)"; empty when the items are joined with AND.
            /// </summary>
            public string BooleanFilter { get; set; }
            public List<FilterItem> FilterItems { get; set; }
        }

        public class FilterItem
        {
            /// <summary>
            /// e.g. "Account.Type", or "$Source.Name" for a field of the source record.
            /// </summary>
            public string Field { get; set; }
            public string Operation { get; set; }
            public string Value { get; set; }
            public string ValueField { get; set; }

            /// <summary>
            /// The field name without the object prefix: "Account.Type" gives "Type" for "Account".
            /// </summary>
            public string GetFieldName(string objName)
            {
                var prefix = objName + ".";
                return Field.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? Field.Substring(prefix.Length) : Field;
            }
        }
    }
}
