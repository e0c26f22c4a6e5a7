/*
 * Finalizes Set-AzureKaResourceTag by passing all five designer parameters unchanged, including
 * the optional TagValue and WaitSeconds, through the Default parameter set.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class SetAzureResourceTagFinalizer : AzureActivityFinalizer
    {
        public SetAzureResourceTagFinalizer(IFinalizeContext context, IAzureServiceProvider provider) 
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ResourceId").ToParameter("ResourceId")
                .SetParameter("TagName").ToParameter("TagName")
                .SetParameter("TagValue").ToParameter("TagValue")
                .SetParameter("WaitSeconds").ToParameter("WaitSeconds");
        }
    }
}
