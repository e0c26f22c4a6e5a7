/*
 * Contract that returns the organization service address as a string.
 */
namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
	internal interface IDiscoverySvc
	{
		string GetOrgServiceUrl();
	}
}
