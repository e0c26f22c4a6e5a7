/*
 * Base for object designers: the constructor stores the design context and vSphere provider for
 * subclasses to use.
 */
namespace Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner
{
    using global::Evmeto.IntegrationModule.Discovery;

    using global::Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

    public abstract class VsphereObjectDesigner
    {
        protected VsphereObjectDesigner(IDesignContext context, IVsphereProvider provider)
        {
            this.Context = context;
            this.Provider = provider;
        }

        /// <summary>
        /// Unlike the activity designer's read-only properties, these protected setters let
        /// subclasses replace the context or provider after construction.
        /// </summary>
        protected IDesignContext Context { get; set; }

        protected IVsphereProvider Provider { get; set; }
    }
}
