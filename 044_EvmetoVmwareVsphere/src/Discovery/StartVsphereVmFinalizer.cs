/*
 * Binds the start-VM activity to the ById set. Six parameters pass through by name, and then
 * DatacenterId is filled through SetParameterIfNotSet by asking the provider for the datacenter
 * named in the Datacenter discovery.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class StartVsphereVmFinalizer : VsphereActivityFinalizer
    {
        public StartVsphereVmFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void FinalizeActivity()
        {
            // Plain parameters are set before the discovery-derived DatacenterId, and both go onto
            // the same builder.
            var command = Context.UseParameterSet("ById");
            SetParameters(command);
            SetDiscoveryParameters(command);
        }

        private static void SetParameters(ICommandActivityBuilder command)
        {
            command.SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("WaitForVmState").ToParameter("WaitForVmState")
                .SetParameter("OverrideAutomationLevel").ToParameter("OverrideAutomationLevel")
                .SetParameter("ReserveResources").ToParameter("ReserveResources")
                .SetParameter("TimeoutSeconds").ToParameter("TimeoutSeconds");
        }

        private void SetDiscoveryParameters(ICommandActivityBuilder command)
        {
            string datacenter = GetPropertyValue("Datacenter");
            SetDatacenter(command, datacenter);
        }

        private void SetDatacenter(ICommandActivityBuilder command, string datacenter)
        {
            // The lambda defers the provider lookup, so GetDatacenter runs only if
            // SetParameterIfNotSet invokes it.
            SetParameterIfNotSet(command, "DatacenterId", () => FindDatacenterId(datacenter));
        }

        private string FindDatacenterId(string datacenter)
        {
            // A null or empty Datacenter property yields null without calling the provider. Any
            // other name is looked up and its Mor returned; for example, "DC1" becomes
            // Provider.GetDatacenter("DC1").Mor.
            if (!datacenter.IsNullOrEmpty())
            {
                return Provider.GetDatacenter(datacenter).Mor;
            }

            return null;
        }
    }
}
