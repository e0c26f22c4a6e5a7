/*
 * Maps the new-record design onto the "Default" parameter set. ObjectType is set to the resolved
 * object's Name and Connection passes through. Values becomes a hash table expression whose
 * entries InputFormatProvider formats by field type.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.Salesforce.Discovery
{
    public class NewRecordFinalizer : SalesforceFinalizer
    {
        public NewRecordFinalizer(IFinalizeContext context, ISalesforceService service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            ObjectInfo f = Provider.GetObjectInfo(ObjectType);
            Context.UseParameterSet("Default")
                .SetParameter("ObjectType").ToConstantValue(f.Name)
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("Values").ToHashTableExpression(new InputFormatProvider(Provider, ObjectType));
        }

        /// <summary>
        /// Read from the context properties on each use.
        /// </summary>
        private string ObjectType => GetContextPropertyMandatory("Object Type");
    }
}
