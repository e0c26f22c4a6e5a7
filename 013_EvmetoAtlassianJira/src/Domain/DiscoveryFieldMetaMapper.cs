/*
 * Indexes field metadata in a dictionary for lookup by key, built either from Field entries keyed
 * by Field.Key or from FieldMeta entries keyed by their Id.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Domain
{
	public class DiscoveryFieldMetaMapper
	{
		private readonly Dictionary<string, FieldMeta> _fields = new Dictionary<string, FieldMeta>();

		public DiscoveryFieldMetaMapper(IEnumerable<Field> fields)
		{
			foreach (Field item in fields)
			{
				// Dictionary.Add throws if two entries share a key, so the input must hold unique
				// keys.
				_fields.Add(item.Key, item.FieldMeta);
			}
		}

		public DiscoveryFieldMetaMapper(IEnumerable<FieldMeta> fields)
		{
			foreach (FieldMeta item in fields)
			{
				_fields.Add(item.Id, item);
			}
		}

		public IDictionary<string, FieldMeta> Fields => _fields;

		public bool TryGetField(string element, out FieldMeta result)
		{
			return _fields.TryGetValue(element, out result);
		}
	}
}
