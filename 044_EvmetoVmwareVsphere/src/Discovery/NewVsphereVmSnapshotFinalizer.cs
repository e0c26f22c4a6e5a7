/*
 * Maps the create-snapshot form into the "Default" parameter set, always forwarding connection, VM
 * ID, name and description.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class NewVsphereVmSnapshotFinalizer : VsphereActivityFinalizer
    {
        public NewVsphereVmSnapshotFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            ICommandActivityBuilder builder = Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("Name").ToParameter("Name")
                .SetParameter("Description").ToParameter("Description");

            // Switches are added only when the user set them, so an unset flag is left off the
            // command rather than passed. The builder returned by the chain is reused for these
            // optional additions.
            if (Context.IsParameterSet("IncludeVmMemory"))
            {
                builder.SetParameter("IncludeVmMemory").ToParameter("IncludeVmMemory");
            }

            if (Context.IsParameterSet("QuiesceGuestFileSystem"))
            {
                builder.SetParameter("QuiesceGuestFileSystem").ToParameter("QuiesceGuestFileSystem");
            }
        }
    }
}
