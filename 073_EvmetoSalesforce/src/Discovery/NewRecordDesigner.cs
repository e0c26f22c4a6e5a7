/*
 * Designs the new-record activity. It offers an Object Type selection drawn from the createable
 * types and adds dynamic inputs for fields that pass CanCreateField. It also adds a mandatory
 * Connection parameter and declares a string output.
 */
using System.Collections;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.Salesforce.Extensions;

namespace Evmeto.Salesforce.Discovery
{
    public class NewRecordDesigner : SalesforceDesigner
    {
        public NewRecordDesigner(IDesignContext context, ISalesforceService service) : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            // The object type is designed first because the dynamic inputs are built from its
            // fields.
            string objType = DesignObjectType();
            DesignDynamicInputs(objType, InputParameterDesigner.CanCreateField, true);
            
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            Context.AddOutputType(typeof(string));
        }

        private string DesignObjectType()
        {
            var options = Provider.CreatableObjectTypes.ToList();
            // At least one createable type is required, because the first one is the default
            // selection.
            string selection = Context.GetSelectionOrDefault("Object Type", options.First());
            Context.AddDiscovery("Object Type").WithOptions(options).WithValue(selection);
            return selection;
        }
    }
}
