/*
 * Copies the five stop-VM parameters into the ById set under identical names, with no lookups or
 * constants, so each name must match one declared by StopVsphereVmDesigner.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class StopVsphereVmFinalizer : VsphereActivityFinalizer
    {
        public StopVsphereVmFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("ById")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("ShutdownGuestOs").ToParameter("ShutdownGuestOs")
                .SetParameter("WaitForVmPoweredOff").ToParameter("WaitForVmPoweredOff")
                .SetParameter("TimeoutSeconds").ToParameter("TimeoutSeconds");
        }
    }
}
