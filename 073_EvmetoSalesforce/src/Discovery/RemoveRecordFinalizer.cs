/*
 * Maps the finished remove-record design onto the cmdlet's Default parameter set.
 */
using System;

using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Salesforce.Discovery
{
    public class RemoveRecordFinalizer : SalesforceFinalizer
    {
        public RemoveRecordFinalizer(IFinalizeContext context, ISalesforceService service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            // The stored selection is a display string of the form "Label [Name]". GetObjectInfo
            // strips it to the API name, and obj.Name becomes the constant ObjectType.
            var objType = GetContextPropertyMandatory("Object Type");
            var obj = Provider.GetObjectInfo(objType);
            var idField =  obj.GetIdField();

            Context.UseParameterSet("Default")
                .SetParameter("ObjectType").ToConstantValue(obj.Name)
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("RecordId").ToParameter(idField.Name);
        }
    }
}
