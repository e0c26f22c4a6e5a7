/*
 * Finalizes Remove-AzureKaVm by passing Connection, VmId and the three removal switches unchanged,
 * under the same names, through the Default parameter set.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class RemoveAzureVmFinalizer : AzureActivityFinalizer
    {
        public RemoveAzureVmFinalizer(IFinalizeContext context, IAzureServiceProvider provider) 
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("RemoveDisks").ToParameter("RemoveDisks")
                .SetParameter("RemoveNics").ToParameter("RemoveNics")
                .SetParameter("RemovePublicIps").ToParameter("RemovePublicIps");
        }
    }
}
