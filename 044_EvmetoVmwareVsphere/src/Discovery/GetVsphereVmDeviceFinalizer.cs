/*
 * Maps the VM device activity onto the ById parameter set. Connection and VmId pass through from
 * the designer's parameters, while the Device Type discovery value is fixed as the constant
 * DeviceType.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class GetVsphereVmDeviceFinalizer : VsphereActivityFinalizer
    {
        public GetVsphereVmDeviceFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void FinalizeActivity()
        {
            string deviceType = GetPropertyValue("Device Type");

            Context.UseParameterSet("ById")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("DeviceType").ToConstantValue(deviceType)
                .SetParameter("VmId").ToParameter("VmId");
        }
    }
}
