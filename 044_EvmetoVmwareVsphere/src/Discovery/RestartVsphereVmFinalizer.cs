/*
 * Passes the five restart-VM parameters straight to the ById set by name. RestartVsphereVmDesigner
 * must declare each one under the same name for the mapping to find it.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class RestartVsphereVmFinalizer : VsphereActivityFinalizer
    {
        public RestartVsphereVmFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("ById")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("RebootGuestOs").ToParameter("RebootGuestOs")
                .SetParameter("WaitForVmState").ToParameter("WaitForVmState")
                .SetParameter("TimeoutSeconds").ToParameter("TimeoutSeconds");
        }
    }
}
