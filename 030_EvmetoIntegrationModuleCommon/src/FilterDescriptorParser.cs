/*
 * Unwraps PowerShell PSObject wrappers so descriptors hold the underlying .NET value; id is
 * ignored.
 */
using System.Management.Automation;

namespace Evmeto.IntegrationModule.Common
{
	public sealed class FilterDescriptorParser : FilterDescriptorParserBase
	{
		protected override object GetFilterValue(string id, object value) => value is PSObject psObject && psObject.BaseObject != null
			? psObject.BaseObject
			: value;
	}
}
