/*
 * Asynchronously obtains a VropsToken for a given VropsServiceConfiguration, returning it through
 * a Task.
 */
using System.Threading.Tasks;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    public interface IVropsTokenService
    {
        Task<VropsToken> AcquireTokenAsync(VropsServiceConfiguration configuration);
    }
}
