/*
 * Designs the suspend-VM activity with only the two mandatory parameters, Connection and VM ID,
 * and a string output. There is no discovery or option list.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System.Collections;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class SuspendVsphereVmDesigner : VsphereActivityDesigner
    {
        public SuspendVsphereVmDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();

            Context.AddOutputType(typeof(string));
        }
    }
}
