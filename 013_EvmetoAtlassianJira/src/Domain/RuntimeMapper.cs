/*
 * Holds the metadata a query build needs at run time: autocomplete entries indexed by their
 * unquoted clause value, and the field list that is searched by clause name.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using System.Linq;

namespace Evmeto.Atlassian.Jira.Domain
{
	public class RuntimeMapper
	{
		private readonly IEnumerable<FieldMeta> _fields;
		private readonly Dictionary<string, AutocompleteMeta> _autocomplete = new Dictionary<string, AutocompleteMeta>();

		public RuntimeMapper(IEnumerable<FieldMeta> fields, IEnumerable<AutocompleteMeta> autocomplete)
		{
			_fields = fields;
			foreach (AutocompleteMeta item in autocomplete)
			{
				// Quoted values are keyed without their outer quotes, and Dictionary.Add throws on
				// a duplicate key.
				if (item.Value.StartsWith("\"") && item.Value.EndsWith("\""))
				{
					string aux = item.Value.Remove(0, 1);
					aux = aux.Remove(aux.Length - 1, 1);
					_autocomplete.Add(aux, item);
				}
				else
				{
					_autocomplete.Add(item.Value, item);
				}

			}
		}

		public IDictionary<string, AutocompleteMeta> Autocomplete => _autocomplete;

        public bool TryGetAutocomplete(string element, out AutocompleteMeta result)
        {
			return _autocomplete.TryGetValue(element, out result);
        }

        public FieldMeta GetFieldMetaByClauseName(string clauseName)
        {
			// The field sequence is filtered anew on each call; the first field that lists the
			// clause name is returned, and null comes back when none does.
			return _fields.Where(field => field.ClauseNames.Contains(clauseName)).FirstOrDefault();
        }
	}
}
