/*
 * Maps the download activity's two inputs onto the Default parameter set; because its designer
 * offers no table picker, no table name is read or checked here and no TableName parameter is set,
 * unlike the other finalizers.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;
using Evmeto.ServiceNow.Extensions;

namespace Evmeto.ServiceNow.Discovery
{
    public class GetAttachmentContentActivityFinalizer : ServiceNowFinalizerBase
    {
        public GetAttachmentContentActivityFinalizer(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("SysId").ToParameter("Sys ID");
        }
    }
}
