/*
 * Designs the start-VM activity in two steps. DatacenterDesigner adds a Datacenter discovery with
 * a mandatory parameter, and then the Connection, VM ID, wait state, automation override, resource
 * reservation and timeout parameters follow, with a string output. StartVsphereVmFinalizer reads
 * the Datacenter property back to resolve DatacenterId.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class StartVsphereVmDesigner : VsphereActivityDesigner
    {
        public StartVsphereVmDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider) { }

        private static readonly IList<string> WaitOptions = Strings.WaitForVmStateOptions.List;
        private static readonly IList<string> OverrideOptions = Strings.OverrideAutomationLevelOptions.List;

        public override void DesignActivity()
        {
            DesignDiscovery();
            DesignParameters();
        }

        private void DesignDiscovery()
        {
            DesignDatacenter("Datacenter");
        }

        /// <summary>
        /// The name passed in is the property key that StartVsphereVmFinalizer reads with
        /// GetPropertyValue, so the two literals must stay equal.
        /// </summary>
        private void DesignDatacenter(string name)
        {
            DatacenterDesigner datacenterDesigner = new DatacenterDesigner(Context, Provider);
            datacenterDesigner.DesignWithMandatoryParam(name);
        }

        private void DesignParameters()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();
            // Mandatory, and limited to WaitOptions with its first entry as the default.
            Context.AddParameter("WaitForVmState").WithDisplayName("Wait for VM State").WithDataType(typeof(string)).WithOptions(WaitOptions).WithDefaultValue(WaitOptions.First()).IsMandatory();
            // Optional, unlike WaitForVmState, but still limited to OverrideOptions with its first
            // entry as the default; an empty list throws here.
            Context.AddParameter("OverrideAutomationLevel").WithDisplayName("Override Automation Level").WithDataType(typeof(string)).WithOptions(OverrideOptions).WithDefaultValue(OverrideOptions.First());
            Context.AddParameter("ReserveResources").WithDisplayName("Reserve Resources").WithDataType(typeof(bool)).WithDefaultValue(true);
            // Unsigned, with a default of 60, the same as in the restart and stop designers.
            Context.AddParameter("TimeoutSeconds").WithDisplayName("Timeout (sec)").WithDataType(typeof(uint)).WithDefaultValue(60);

            Context.AddOutputType(typeof(string));
        }
    }
}
