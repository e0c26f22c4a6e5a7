/*
 * Turns the saved get-record design into runtime parameter mappings. Search By and Object Type are
 * read through GetContextPropertyMandatory, and the object type is resolved through Provider. Its
 * Name is passed as a constant. Filters mode fills the "Default" parameter set with order, limit
 * and a filter expression. ID mode fills "ById" and maps the id field's parameter onto RecordId.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.Salesforce.Common;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.Salesforce.Discovery
{
    public class GetRecordFinalizer : SalesforceFinalizer
    {
        public GetRecordFinalizer(IFinalizeContext context, ISalesforceService service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            string searchBy = GetContextPropertyMandatory("Search By");
            string objType = GetContextPropertyMandatory("Object Type");
            ObjectInfo obj = Provider.GetObjectInfo(objType);

            switch (searchBy)
            {
                case "Filters":
                    FinalizeSearchByFilters(obj);
                    break;
                case "ID":
                    FinalizeSearchById(obj);
                    break;
                default:
                    // Rejects any mode besides the two that GetRecordDesigner offers.
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private void FinalizeSearchByFilters(ObjectInfo obj)
        {
            // The Filters parameter is built from the designed filters through
            // PowerShellFormatProvider; OrderBy, Descending and RecordLimit pass through by name.
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue(obj.Name)
                .SetParameter("PublishAllFields").ToConstantValue(PublishAllFields)
                .SetParameter("OrderBy").ToParameter("OrderBy")
                .SetParameter("Descending").ToParameter("Descending")
                .SetParameter("RecordLimit").ToParameter("RecordLimit")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }

        private void FinalizeSearchById(ObjectInfo obj)
        {
            // The id field's API name matches the parameter GetRecordDesigner created in ID mode.
            FieldInfo idField = obj.GetIdField();
            Context.UseParameterSet("ById")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue(obj.Name)
                .SetParameter("PublishAllFields").ToConstantValue(PublishAllFields)
                .SetParameter("RecordId").ToParameter(idField.Name);
        }

        /// <summary>
        /// Read again on each use; only exactly "Yes" gives true.
        /// </summary>
        private bool PublishAllFields => GetContextPropertyMandatory("Publish All Fields") == "Yes";
    }
}
