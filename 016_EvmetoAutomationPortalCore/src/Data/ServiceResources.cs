/*
 * Holds a list of Service items under Items, on top of ResourcesBase.
 */
namespace Evmeto.AutomationPortal.Core.Data
{
	public class ServiceResources : ResourcesBase
	{
		public System.Collections.Generic.List<Service>		Items			{ get; set; }
	}
}
