/*
 * Declares the form for creating a VM snapshot: a mandatory connection, VM ID and name, an
 * optional description, and two PowerShell switch flags for capturing memory and quiescing the
 * guest file system. The activity's output is declared as a string.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System;
using System.Collections;
using System.Management.Automation;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class NewVsphereVmSnapshotDesigner : VsphereActivityDesigner
    {
        public NewVsphereVmSnapshotDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();            
            Context.AddParameter("Name").WithDisplayName("Name").WithDataType(typeof(string)).IsMandatory();
            Context.AddParameter("Description").WithDisplayName("Description").WithDataType(typeof(string));
            // SwitchParameter makes these on/off flags; the finalizer forwards each one only when
            // it is set.
            Context.AddParameter("IncludeVmMemory").WithDisplayName("Include VM Memory").WithDataType(typeof(SwitchParameter));
            Context.AddParameter("QuiesceGuestFileSystem").WithDisplayName("Quiesce Guest File System").WithDataType(typeof(SwitchParameter));

            Context.AddOutputType(typeof(string));            
        }
    }
}
