/*
 * Contract for obtaining a VropsToken from a given service configuration.
 */
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service;

public interface IVropsAuthService
{
    public VropsToken GetToken(VropsServiceConfiguration config);
}
