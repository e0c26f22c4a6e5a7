/*
 * Binds the finished update-record design onto the cmdlet's Default parameter set. It passes the
 * object's API name as a constant and passes the designer's inputs through.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Salesforce.Discovery
{
    public class SetRecordFinalizer : SalesforceFinalizer
    {
        public SetRecordFinalizer(IFinalizeContext context, ISalesforceService service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            var objType = GetContextPropertyMandatory("Object Type");
            var obj = Provider.GetObjectInfo(objType);
            var idField = obj.GetIdField();

            Context.UseParameterSet("Default")
                .SetParameter("ObjectType").ToConstantValue(obj.Name)
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("RecordId").ToParameter(idField.Name)
                .SetParameter("Values").ToHashTableExpression(new InputFormatProvider(Provider, objType));
        }
    }
}
