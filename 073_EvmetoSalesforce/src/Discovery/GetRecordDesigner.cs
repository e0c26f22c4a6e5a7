/*
 * Designs the get-record activity from three discovery selections: Search By, Object Type and
 * Publish All Fields. Each selection is read from the form with a default and written back with
 * its option list. The chosen object's schema is fetched once from Provider and used for both
 * parameters and outputs. Filters mode adds record limit, order-by and descending parameters,
 * while ID mode adds one mandatory id parameter. DesignDynamicOutputs then receives the schema and
 * two flags, with filters built only in Filters mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Salesforce.Common;
using Evmeto.Salesforce.Extensions;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.Salesforce.Discovery
{
    public class GetRecordDesigner : SalesforceDesigner
    {
        private const int RecordLimitDefault = 100;

        public GetRecordDesigner(IDesignContext context, ISalesforceService service) : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            string searchBy = DesignSearchBy();

            string objType = DesignObjectType();
            // This one ObjectInfo feeds both DesignParameters and DesignDynamicOutputs, so
            // parameters and outputs describe the same schema.
            ObjectInfo obj = Provider.GetObjectInfo(objType);

            bool publishAllFields = DesignPublishAllFields();
            // For example, with "ID" selected this is false, so the output step adds no filters.
            bool designFilters = searchBy == "Filters";
            
            DesignParameters(searchBy, obj);
            DesignDynamicOutputs(obj, publishAllFields, designFilters);
        }

        private void DesignParameters(string searchBy, ObjectInfo obj)
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            switch (searchBy)
            {
                case "Filters":
                    // Order-by options are field labels, not API names.
                    IList<string> orderByFields = GetRecordOutputDesigner.GetOrderByFields(obj);
                    // Defaults to 100 records.
                    Context.AddParameter("RecordLimit").WithDataType(typeof(int)).WithDefaultValue(RecordLimitDefault).IsMandatory(true);
                    Context.AddParameter("OrderBy").WithDataType(typeof(string)).WithOptions(orderByFields);
                    Context.AddParameter("Descending").WithDataType(typeof(bool)).WithDefaultValue(false);
                    break;
                case "ID":
                    // The parameter takes the id field's API name and shows its label;
                    // GetRecordFinalizer maps a parameter of that same name to RecordId.
                    FieldInfo idField = obj.GetIdField();
                    Context.AddParameter(idField.Name).WithDisplayName(idField.Label).WithDataType(typeof(string)).IsMandatory(true);
                    break;
                default:
                    // Any value other than "Filters" or "ID" stops the design.
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private string DesignSearchBy()
        {
            // Get the selection that is currently in the design form (may be null if this is the first time the 
            // activity is being designed, but use the default if it is null.
            string selection = Context.GetSelectionOrDefault("Search By", "Filters");

            // Update the design form with the full list of options, and the current selection.
            Context.AddDiscovery("Search By").WithOptions(SearchByOptions).WithValue(selection);

            return selection;
        }

        private string DesignObjectType()
        {
            // At least one queryable type is required, because the first one becomes the default
            // selection.
            List<string> options = Provider.QueryableObjectTypes.ToList();

            string selection = Context.GetSelectionOrDefault("Object Type", options.First());
            Context.AddDiscovery("Object Type").WithOptions(options).WithValue(selection);

            return selection;
        }

        private bool DesignPublishAllFields()
        {
            string selection = Context.GetSelectionOrDefault("Publish All Fields", "Yes");
            Context.AddDiscovery("Publish All Fields").WithOptions(YesNoOptions).WithValue(selection);
            // Any selection other than exactly "Yes" counts as no.
            return selection == "Yes";
        }

        private static readonly IList<string> YesNoOptions = Names.Discovery.YesNoOptions.List;

        private static readonly IList<string> SearchByOptions = Names.Discovery.SearchByOptions.List;
    }
}
