/*
 * Designs the entry-retrieval activity: the chosen search mode, which defaults to Filters, decides
 * which parameters and outputs are declared.
 */
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class GetEntryDesigner : BaseActivityDesigner
    {
        public GetEntryDesigner(IDesignContext designContext, IHelixFormCollection formCollection)
            : base(designContext, formCollection)
        {
            // Read once at construction, so the parameter set declared in OnFormSelected follows
            // the value stored at that moment.
            SearchBy = GetDiscoveryOrDefault("Search By", "Filters");
        }

        public string SearchBy { get; }

        protected override void OnFormSelected()
        {
            AddDiscovery("Display Field Labels")
                .WithBooleanBrowser()
                .WithValue(UseFieldLabels);

            AddDiscovery("Search By")
                .WithValue(SearchBy)
                .WithOptions("ID", "Filters", "Query");

            // Has no default branch. A stored value outside the three options adds only the two
            // discovery fields and no parameters or outputs.
            switch (SearchBy)
            {
                case "ID":
                    OnSearchById();
                    break;

                case "Filters":
                    OnSearchByFilters();
                    break;

                case "Query":
                    OnSearchByQuery();
                    break;
            }
        }

        private void AddFieldsParameter()
        {
            AddSmartParameter("Fields")
                .WithDescription("Specifies an array containing the names of the fields to include in the results.")
                .WithDataType(typeof(string[]));
        }

        private void AddPaginationOptions()
        {
            AddSmartParameter("Ascending")
                .WithDescription("Indicates whether the results should be in ascending order.")
                .WithDataType(typeof(bool));

            AddSmartParameter("Limit")
                .WithDescription("Specifies the maximum number of entries to limit the results by.")
                .WithDataType(typeof(int));

            AddSmartParameter("Offset")
                .WithDescription("Specifies the number of entries to offset the results b.y")
                .WithDataType(typeof(int));

            // The options list every field of the form. Each option's value is the field name, and
            // its display text comes from DisplayNameSelector.
            AddSmartParameter("OrderBy")
                .WithDescription("Specifies the name of the field to order the results by.")
                .WithDataType(typeof(string))
                .WithFieldOptions(AllFields, DisplayNameSelector());
        }

        private void AddSmartOutputs()
        {
            // Declares one output per field of the form, labelled by field label or by name
            // according to UseFieldLabels.
            AllFields.Accept(new SmartOutputVisitor(DesignContext)
            {
                UseFieldLabels = UseFieldLabels
            });
        }

        private void OnSearchByFilters()
        {
            // Only searchable fields get filter inputs. Pagination, field selection and outputs
            // follow.
            SearchableFields.Accept(new SmartFilterVisitor(DesignContext)
            {
                UseFieldLabels = UseFieldLabels
            });

            AddPaginationOptions();
            AddFieldsParameter();
            AddSmartOutputs();
        }

        /// <summary>
        /// Lookup by a single entry, so no pagination options are declared, and the entry ID
        /// parameter is mandatory.
        /// </summary>
        private void OnSearchById()
        {
            AddEntryIdParameter("The Entry ID of the entry to retrieve.")
                .IsMandatory(true);

            AddFieldsParameter();
            AddSmartOutputs();
        }

        private void OnSearchByQuery()
        {
            // The query text is mandatory here, unlike the filter inputs of the Filters mode.
            AddSmartParameter("Query")
                .WithDescription("Specifies the search qualification.")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            AddFieldsParameter();
            AddPaginationOptions();
            AddSmartOutputs();
        }
    }
}
