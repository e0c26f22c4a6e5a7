/*
 * Maps the two suspend-VM parameters, Connection and VmId, one to one onto the ById parameter set.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class SuspendVsphereVmFinalizer : VsphereActivityFinalizer
    {
        public SuspendVsphereVmFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("ById")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId");
        }
    }
}
