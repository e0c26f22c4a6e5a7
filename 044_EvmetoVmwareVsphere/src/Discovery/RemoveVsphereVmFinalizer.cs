/*
 * Sends the three remove-VM parameters to the ById set under their own names. Nothing is computed
 * or looked up here, so each name must match one declared in RemoveVsphereVmDesigner.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class RemoveVsphereVmFinalizer : VsphereActivityFinalizer
    {
        public RemoveVsphereVmFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("ById")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("DeleteFromDisk").ToParameter("DeleteFromDisk");
        }
    }
}
