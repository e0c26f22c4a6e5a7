/*
 * Designs the stop-VM activity from parameters alone: Connection and VM ID, two mandatory flags
 * that both default to true, an optional timeout and a string output.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System.Collections;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class StopVsphereVmDesigner : VsphereActivityDesigner
    {
        public StopVsphereVmDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();
            Context.AddParameter("ShutdownGuestOs").WithDisplayName("Shutdown Guest OS").WithDataType(typeof(bool)).WithDefaultValue(true).IsMandatory();
            // Like ShutdownGuestOs above, this flag is mandatory yet carries a default of true.
            Context.AddParameter("WaitForVmPoweredOff").WithDisplayName("Wait for VM Powered Off").WithDataType(typeof(bool)).WithDefaultValue(true).IsMandatory();
            // Unsigned and optional, with 60 as the default; StopVsphereVmFinalizer passes it on
            // unchanged.
            Context.AddParameter("TimeoutSeconds").WithDisplayName("Timeout (sec)").WithDataType(typeof(uint)).WithDefaultValue(60);

            Context.AddOutputType(typeof(string));
        }
    }
}
