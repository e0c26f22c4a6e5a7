/*
 * Designs the update-record form. It offers an Object Type dropdown of updateable types and one
 * input per updatable field. It then adds a mandatory Connection hashtable, the id field as a
 * mandatory string, and a string output.
 */
using System.Collections;
using System.Linq;

using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Salesforce.Extensions;

using FieldInfo = Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject.FieldInfo;

namespace Evmeto.Salesforce.Discovery
{
    public class SetRecordDesigner : SalesforceDesigner
    {
        public SetRecordDesigner(IDesignContext context, ISalesforceService service)
            : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            var objType = DesignObjectType();
            var obj = Provider.GetObjectInfo(objType);
            var idField = obj.GetIdField();

            // Only fields that pass CanUpdateField become inputs, and forCreate is false here.
            DesignDynamicInputs(obj, InputParameterDesigner.CanUpdateField, false);

            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            // Named by the id field's API name so that SetRecordFinalizer can bind it to RecordId.
            Context.AddParameter(idField.Name)
                   .WithDisplayName(idField.Label)
                   .WithDataType(typeof(string))
                   .IsMandatory();

            Context.AddOutputType(typeof(string));
        }

        private string DesignObjectType()
        {
            var objTypes = Provider.UpdateableObjectTypes.ToList();

            // Falls back to the first updateable type. An empty list makes First throw.
            var objType = Context.GetSelectionOrDefault("Object Type", objTypes.First());

            Context.AddDiscovery("Object Type").WithOptions(objTypes).WithValue(objType);

            return objType;
        }
    }
}
