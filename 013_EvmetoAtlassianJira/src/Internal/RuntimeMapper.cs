/*
 * Indexes JQL autocomplete metadata by clause name, with one enclosing pair of double quotes
 * stripped, and finds issue fields by any of their clause names.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Internal
{
    public class RuntimeMapper
    {
        private readonly IEnumerable<IssueField> _fields;

        private readonly Dictionary<string, JqlFieldMetadata> _autocomplete =
            new Dictionary<string, JqlFieldMetadata>();

        public RuntimeMapper(IEnumerable<IssueField> fields, IEnumerable<JqlFieldMetadata> autocomplete)
        {
            _fields = fields;

            foreach (var item in autocomplete)
            {
                // For example, "\"Epic Link\"" is stored under Epic Link. Add throws if two
                // entries share a key after stripping.
                if (item.Value.StartsWith("\"") &&
                    item.Value.EndsWith("\""))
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

        public bool TryGetAutocomplete(string element, out JqlFieldMetadata result)
        {
            // Keys are compared exactly as stored, so lookups must use the unquoted, case-matching
            // name.
            return _autocomplete.TryGetValue(element, out result);
        }

        public IssueField GetFieldMetaByClauseName(string clauseName)
        {
            // Returns the first field listing the clause name, or null when none does.
            return _fields.Where(field => field.ClauseNames.Contains(clauseName)).FirstOrDefault();
        }
    }
}
