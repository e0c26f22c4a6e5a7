using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.Data
{
    /// <summary>
    /// The records a reference field may point to, as pairs of record id and display value (the
    /// target's name field), for list browsers and for turning a name given as input into its id.
    /// </summary>
    public class ReferencePicklist
    {
        public ReferencePicklist(IEnumerable<IDictionary<string, object>> records, LookupFields lookupFields)
        {
            Items = records
                .Select(r => new KeyValuePair<string, string>(Text(r, lookupFields.IdField), Text(r, lookupFields.DisplayField)))
                .ToList();
        }

        public IList<KeyValuePair<string, string>> Items { get; }

        /// <summary>
        /// The id of the first item shown as the value; a value that is no item's display value is
        /// taken to be an id already and returned as it is.
        /// </summary>
        public string GetItemId(string displayValue)
        {
            var item = Items.FirstOrDefault(i => i.Value == displayValue);
            return item.Key ?? displayValue;
        }

        /// <summary>
        /// Null when no item has the id.
        /// </summary>
        public string GetItemDisplayValue(string id)
        {
            return Items.FirstOrDefault(i => i.Key == id).Value;
        }

        public IList<string> GetItemDisplayValues()
        {
            return Items.Select(i => i.Value).ToList();
        }

        private static string Text(IDictionary<string, object> record, string field)
        {
            return record.TryGetValue(field, out var value) ? value?.ToString() : null;
        }

        /// <summary>
        /// Which fields of the target give the item id and display value, and how items are ordered.
        /// </summary>
        public class LookupFields
        {
            public string IdField { get; set; }
            public string DisplayField { get; set; }
            public string OrderBy { get; set; }
        }
    }
}
