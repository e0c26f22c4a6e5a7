/*
 * Maps the custom-attribute form's Connection and VsphereObjectId parameters directly into the
 * "ById" parameter set, the only set this finalizer selects.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class GetVsphereCustomAttributeFinalizer : VsphereActivityFinalizer
    {
        public GetVsphereCustomAttributeFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("ById")
                   .SetParameter("Connection").ToParameter("Connection")
                   .SetParameter("VsphereObjectId").ToParameter("VsphereObjectId");          
        }
    }
}
