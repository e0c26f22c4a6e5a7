/*
 * Maps the remove-snapshot form into the "Default" set, always passing connection and snapshot ID.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class RemoveVsphereVmSnapshotFinalizer : VsphereActivityFinalizer
    {
        public RemoveVsphereVmSnapshotFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            ICommandActivityBuilder builder = Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("SnapshotId").ToParameter("SnapshotId");

            // Each switch is forwarded only when set, so leaving RemoveChildren or Consolidate
            // unset omits it from the command instead of sending a value.
            if (Context.IsParameterSet("RemoveChildren"))
            {
                builder.SetParameter("RemoveChildren").ToParameter("RemoveChildren");
            }

            if (Context.IsParameterSet("Consolidate"))
            {
                builder.SetParameter("Consolidate").ToParameter("Consolidate");
            }

        }
    }
}
