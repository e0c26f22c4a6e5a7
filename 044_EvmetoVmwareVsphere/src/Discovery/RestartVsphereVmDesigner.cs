/*
 * Designs the restart-VM activity from parameters alone: Connection and VM ID, a guest OS reboot
 * flag, a wait state limited to WaitOptions, and a timeout, with a string output.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class RestartVsphereVmDesigner : VsphereActivityDesigner
    {
        public RestartVsphereVmDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider) { }

        private static readonly IList<string> WaitOptions = Strings.WaitForVmStateOptions.List;

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();
            Context.AddParameter("RebootGuestOs").WithDisplayName("Reboot Guest OS").WithDataType(typeof(bool)).WithDefaultValue(true).IsMandatory();
            // The default is WaitOptions.First(), evaluated on each design, so an empty option
            // list throws here.
            Context.AddParameter("WaitForVmState").WithDisplayName("Wait for VM State").WithDataType(typeof(string)).WithOptions(WaitOptions).WithDefaultValue(WaitOptions.First()).IsMandatory();
            // Unsigned, so negative timeouts cannot be entered. It is optional, with 60 as its
            // default.
            Context.AddParameter("TimeoutSeconds").WithDisplayName("Timeout (sec)").WithDataType(typeof(uint)).WithDefaultValue(60);

            Context.AddOutputType(typeof(string));
        }
    }
}
