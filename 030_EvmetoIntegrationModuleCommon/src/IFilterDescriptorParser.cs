using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.IntegrationModule.Common
{
	/// <summary>
	/// Reads the filter objects a cmdlet receives into filter descriptors.
	/// </summary>
	public interface IFilterDescriptorParser
	{
		IList<FilterDescriptor> ParseFilters(IEnumerable<PSObject> filters);
	}
}
