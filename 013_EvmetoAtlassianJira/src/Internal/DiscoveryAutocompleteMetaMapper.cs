/*
 * Indexes JQL field metadata by its Value so a field can be looked up by the text used in a query,
 * storing quoted values without their surrounding double quotes.
 */
using System.Collections.Generic;
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Internal
{
    public class DiscoveryAutocompleteMetaMapper
    {
        private readonly Dictionary<string, JqlFieldMetadata> _autocomplete = new Dictionary<string, JqlFieldMetadata>();

        public DiscoveryAutocompleteMetaMapper(IEnumerable<JqlFieldMetadata> autocomplete)
        {
            foreach (var item in autocomplete)
            {
                // For example a Value of "\"Epic Link\"" is stored under Epic Link. Dictionary.Add
                // throws if two items end up with the same key.
                if (item.Value.StartsWith("\"") && item.Value.EndsWith("\""))
                {
                    var value = item.Value.Remove(0, 1);
                    value = value.Remove(value.Length - 1, 1);

                    _autocomplete.Add(value, item);
                }
                else
                {
                    _autocomplete.Add(item.Value, item);
                }
            }
        }

        public IDictionary<string, JqlFieldMetadata> Fields => _autocomplete;

        public bool TryGetField(string element, out JqlFieldMetadata result)
        {
            return _autocomplete.TryGetValue(element, out result);
        }

    }
}
