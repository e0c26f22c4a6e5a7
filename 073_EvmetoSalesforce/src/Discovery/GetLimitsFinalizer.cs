/*
 * Finalizes the limits activity by mapping the designed Connection parameter onto Connection in
 * the "Default" parameter set.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Salesforce.Service;

namespace Evmeto.Salesforce.Discovery
{
    public class GetLimitsFinalizer : SalesforceFinalizer
    {
        public GetLimitsFinalizer(IFinalizeContext context, ISalesforceService service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
