/*
 * Finalizes Remove-AzureKaResourceTag by passing all four designer parameters unchanged, under the
 * same names, through the Default parameter set.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class RemoveAzureResourceTagFinalizer : AzureActivityFinalizer
    {
        public RemoveAzureResourceTagFinalizer(IFinalizeContext context, IAzureServiceProvider provider) 
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ResourceId").ToParameter("ResourceId")
                .SetParameter("TagName").ToParameter("TagName")
                .SetParameter("WaitSeconds").ToParameter("WaitSeconds");
        }
    }
}
