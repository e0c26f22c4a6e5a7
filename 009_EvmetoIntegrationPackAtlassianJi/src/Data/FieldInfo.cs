/*
 * Describes one issue field: whether it is required, its schema, name and key, allowed values and
 * operations.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
	public class FieldInfo
	{
		public FieldInfo()
		{
			// AllowedValues starts as an empty list, so new instances can be enumerated without a
			// null check; Operations and Schema start null.
			AllowedValues = new List<FieldInfoAllowedValue>();
		}

		public bool Required { get; set; }
		public FieldInfoSchema Schema { get; set; }
		public string Name { get; set; }
		public string FieldIdOrKey { get; set; }
		public bool HasDefaultValue { get; set; }
		public IEnumerable<string> Operations { get; set; }
		public IEnumerable<FieldInfoAllowedValue> AllowedValues { get; set; }
	}
}
