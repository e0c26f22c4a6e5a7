/*
 * Declares the form for removing a snapshot by ID. The connection and snapshot ID are mandatory,
 * two switch flags control removing child snapshots and consolidating, and the output is declared
 * as a string.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System.Collections;
using System.Management.Automation;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class RemoveVsphereVmSnapshotDesigner : VsphereActivityDesigner
    {
        public RemoveVsphereVmSnapshotDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("SnapshotId").WithDisplayName("Snapshot ID").WithDataType(typeof(string)).IsMandatory();
            Context.AddParameter("RemoveChildren").WithDisplayName("Remove Children").WithDataType(typeof(SwitchParameter));
            Context.AddParameter("Consolidate").WithDisplayName("Consolidate").WithDataType(typeof(SwitchParameter));

            Context.AddOutputType(typeof(string));       
        }
    }
}
