/*
 * Builds FilterDescriptor objects from PowerShell objects that carry id, op or operator, value and
 * an optional IgnoreCase property. ParseFilters maps each element through ParseFilter, and a
 * subclass decides through GetFilterValue how the raw value is adapted. A missing id, operator or
 * value, or an operator name that FilterOperator does not define, throws
 * FilterDescriptorException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.IntegrationModule.Common
{
	public abstract class FilterDescriptorParserBase : IFilterDescriptorParser
	{
		protected abstract object GetFilterValue(string id, object value);

		public IList<FilterDescriptor> ParseFilters(IEnumerable<PSObject> filters)
		{
			// Null input gives an empty list, but an exception from any single element aborts the
			// whole list.
			var retVal = filters?.Select(ParseFilter).ToList();
			return retVal ?? new System.Collections.Generic.List<FilterDescriptor>();
		}

		public FilterDescriptor ParseFilter(PSObject psObject)
		{
			string id = psObject.Properties["id"]?.Value?.ToString();
			if (String.IsNullOrEmpty(id))
			{
				throw new FilterDescriptorException("Failed to parse filter from PSObject. Filter id is not defined.");
			}

			// When both "op" and "operator" are present, "op" wins.
			object op = (psObject.Properties["op"] ?? psObject.Properties["operator"])?.Value;
			if (op == null)
			{
				throw new FilterDescriptorException("Failed to parse filter from PSObject. Filter operator is not defined.");
			}

			if (!Enum.TryParse(op.ToString(), out FilterOperator filterOperator))
			{
				throw new FilterDescriptorException("Failed to parse filter from PSObject. Filter operator is not valid.");
			}

			// Only a real bool true counts; a string such as "true" leaves IgnoreCase false.
			bool ignoreCase = psObject.Properties["IgnoreCase"]?.Value is bool boolVal && boolVal;

			PSPropertyInfo value;
			// The value property must exist, though its Value may be null.
			if ((value = psObject.Properties["value"]) is null)
			{
				throw new FilterDescriptorException("Failed to parse filter from PSObject. Filter value not defined.");
			}

			object val = GetFilterValue(id, value.Value);
			return new FilterDescriptor(id, filterOperator, val)
				{
					IgnoreCase = ignoreCase
				};
		}
	}
}
