/*
 * Finalizes Move-AzureKaResource by passing its three designer parameters unchanged, under the
 * same names, through the Default parameter set.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class MoveAzureResourceFinalizer : AzureActivityFinalizer
    {
        public MoveAzureResourceFinalizer(IFinalizeContext context, IAzureServiceProvider provider) 
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ResourceId").ToParameter("ResourceId")
                .SetParameter("NewResourceGroupId").ToParameter("NewResourceGroupId");
        }
    }
}
