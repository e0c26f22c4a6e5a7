/*
 * Indexes autocomplete metadata by its clause value so callers can look up an entry by its plain
 * field name, either through TryGetField or through the exposed dictionary.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Domain
{
	public class DiscoveryAutocompleteMetaMapper
	{
		private readonly Dictionary<string, AutocompleteMeta> _autocomplete = new Dictionary<string, AutocompleteMeta>();

		public DiscoveryAutocompleteMetaMapper(IEnumerable<AutocompleteMeta> autocomplete)
		{
			foreach (AutocompleteMeta item in autocomplete)
			{
				// A value wrapped in double quotes is keyed without them, so a quoted Story Points
				// is found as Story Points; Dictionary.Add throws on a duplicate key, including a
				// quoted and an unquoted form of the same name.
				if(item.Value.StartsWith("\"") && item.Value.EndsWith("\""))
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

		public IDictionary<string, AutocompleteMeta> Fields => _autocomplete;

		public bool TryGetField(string element, out AutocompleteMeta result)
		{
			return _autocomplete.TryGetValue(element, out result);
		}
	}
}
