/*
 * Base for vSphere providers: keeps the given IVsphereService for subclasses to use through
 * Service, and throws at construction if the service is null.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereProvider
{
    /// <summary>
    /// Base class for VsphereProvider
    /// </summary>
    public abstract class VsphereProviderBase
    {
        protected VsphereProviderBase(IVsphereService service)
        {
            Service = service ?? throw new System.NullReferenceException(nameof(service));
        }

        protected IVsphereService Service { get; }
    }
}
