/*
 * Maps the snapshot-listing form into the ByVmId or BySnapshotId parameter set, according to the
 * "Search By" property, forwarding Connection and the matching ID.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class GetVsphereVmSnapshotFinalizer : VsphereActivityFinalizer
    {
        public GetVsphereVmSnapshotFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // A missing property counts as "VM ID", the designer's default. The ordinal,
            // case-sensitive comparisons then need the exact labels, and any other value selects
            // no set.
            string searchBy = Context.Properties.GetValueOrDefault("Search By") ?? "VM ID";

            if (searchBy.Equals("VM ID", StringComparison.Ordinal))
            {
                Context.UseParameterSet("ByVmId")
                       .SetParameter("Connection").ToParameter("Connection")
                       .SetParameter("VmId").ToParameter("VmId");
            }
            else if (searchBy.Equals("Snapshot ID", StringComparison.Ordinal))
            {
                Context.UseParameterSet("BySnapshotId")
                       .SetParameter("Connection").ToParameter("Connection")
                       .SetParameter("SnapshotId").ToParameter("SnapshotId");
            }
        }
 
    }
}
