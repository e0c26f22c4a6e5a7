/*
 * Binds the VM info activity to the ById set. It passes Connection and VmId through and fixes the
 * chosen VM Info Type as the constant VmInfoType.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class GetVsphereVmInfoFinalizer : VsphereActivityFinalizer
    {
        public GetVsphereVmInfoFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void FinalizeActivity()
        {
            string infoType = GetPropertyValue("VM Info Type");

            Context.UseParameterSet("ById")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmInfoType").ToConstantValue(infoType)
                .SetParameter("VmId").ToParameter("VmId");
        }
    }
}
