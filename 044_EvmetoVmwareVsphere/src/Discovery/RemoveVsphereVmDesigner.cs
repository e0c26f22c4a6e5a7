/*
 * Designs the remove-VM activity with no discoveries: mandatory Connection and VM ID parameters,
 * an optional DeleteFromDisk switch, and a string output.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System.Collections;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class RemoveVsphereVmDesigner : VsphereActivityDesigner
    {
        public RemoveVsphereVmDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();
            // Typed as a PowerShell SwitchParameter rather than bool and not marked mandatory, so
            // leaving it out is valid.
            Context.AddParameter("DeleteFromDisk").WithDisplayName("Delete From Disk").WithDataType(typeof(System.Management.Automation.SwitchParameter));

            Context.AddOutputType(typeof(string));
        }
    }
}
