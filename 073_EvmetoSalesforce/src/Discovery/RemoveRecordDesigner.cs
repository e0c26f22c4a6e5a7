/*
 * Builds the design-time form for deleting a record. The form has an Object Type dropdown of
 * deletable types, a mandatory Connection hashtable, a mandatory string input for the chosen
 * type's id field, and a string output.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Salesforce.Extensions;
using System;
using System.Collections;
using System.Linq;
using FieldInfo = Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject.FieldInfo;

namespace Evmeto.Salesforce.Discovery
{
    public class RemoveRecordDesigner : SalesforceDesigner
    {
        public RemoveRecordDesigner(IDesignContext context, ISalesforceService service)
            : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            var objType = DesignObjectType();
            // The id parameter is named by the field's API name, which RemoveRecordFinalizer later
            // binds to RecordId. The label is used only for display.
            var idField = Provider.GetObjectInfo(objType).GetIdField();

            Context.AddParameter("Connection").WithDataType(typeof (Hashtable)).IsMandatory();
            Context.AddParameter(idField.Name).WithDisplayName(idField.Label).WithDataType(typeof (string)).IsMandatory();

            Context.AddOutputType(typeof (string));
        }

        private string DesignObjectType()
        {
            var objTypes = Provider.DeletableObjectTypes.ToList();

            // With no earlier selection, the first deletable type is used. First throws if the
            // list is empty.
            var objType = Context.GetSelectionOrDefault("Object Type", objTypes.First());

            Context.AddDiscovery("Object Type").WithOptions(objTypes).WithValue(objType);

            return objType;
        }
    }
}
