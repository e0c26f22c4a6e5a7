/*
 * Finalizes Remove-AzureKaResource by passing Connection, ResourceId and ApiVersion unchanged,
 * under the same names, through the Default parameter set.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class RemoveAzureResourceFinalizer : AzureActivityFinalizer
    {
        public RemoveAzureResourceFinalizer(IFinalizeContext context, IAzureServiceProvider provider) 
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ResourceId").ToParameter("ResourceId")
                .SetParameter("ApiVersion").ToParameter("ApiVersion");
        }
    }
}
