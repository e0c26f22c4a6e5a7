/*
 * Designs the limits activity with one mandatory Connection parameter of type Hashtable and one
 * int output for each name in Names.Limits.List. It reads no discovery selections.
 */
using System.Collections;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Salesforce.Common;
using Evmeto.IntegrationLibrary.Salesforce.Service;

namespace Evmeto.Salesforce.Discovery
{
    public class GetLimitsDesigner : SalesforceDesigner
    {
        public GetLimitsDesigner(IDesignContext context, ISalesforceService service) : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            // Outputs are added in the list's order, one per name.
            foreach (string name in Names.Limits.List)
            {
                Context.AddOutput(name).WithDataType(typeof(int));
            }
        }
    }
}
