/*
 * Designs the get-department form around a "Search By" discovery whose selection, default
 * "Department ID", picks one of two layouts. The first is a mandatory long department ID with
 * plain outputs. The second is a record limit, sort field and direction with outputs that can also
 * be filtered, all from the provider's GetDepartmentOutputs. The connection is added in both.
 * GetDepartmentFinalizer switches on the same option strings.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.DalnoVik.Common;
using static Evmeto.DalnoVik.Common.Strings.Display;

using Evmeto.DalnoVik.Extensions;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetDepartmentDesigner : ActivityDesignerBase
    {
        public GetDepartmentDesigner(IDesignContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }
        
        public override void DesignActivity()
        {
            string searchBy = DesignSearchBy();

            DesignParameters(searchBy);
        }

        private void DesignParameters(string searchBy)
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            // Any other selection throws a DiscoveryException, after the discovery and the
            // connection input were already added to the context.
            switch (searchBy)
            {
                case "Department ID":
                    DesignSearchByDepartmentId();
                    break;
                case "Filter":
                    DesignSearchByFilter();
                    break;
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private void DesignSearchByFilter()
        {
            // Record Limit is optional, with its default taken from
            // GetDepartmentCommand.LimitDefault so the form and the command share one value.
            Context.AddParameter("Record Limit").WithDataType(typeof(int)).WithDefaultValue(Commands.GetDepartmentCommand.LimitDefault);
            // The sort choices are derived from the same outputs that become filters below, so any
            // sortable field is also an output.
            Context.AddParameter("Order By").WithDataType(typeof(string)).WithValues(OrderByValues(Provider.GetDepartmentOutputs));
            Context.AddParameter("Descending").WithDataType(typeof(bool)).WithDefaultValue(false);

            DesignDynamicOutputsAndFilters(Provider.GetDepartmentOutputs);
        }

        private void DesignSearchByDepartmentId()
        {
            Context.AddParameter("Department ID").WithDataType(typeof(long)).IsMandatory(true);

            DesignDynamicOutputs(Provider.GetDepartmentOutputs);
        }

        private string DesignSearchBy()
        {
            // Returned unchecked; DesignParameters validates it in its switch.
            string selectedItem = Context.GetSelectionOrDefault("Search By", "Department ID");

            Context
                .AddDiscovery("Search By")
                .WithValues(SearchByOptions)
                .WithValue(selectedItem);

            return selectedItem;
        }

        static readonly List<string> SearchByOptions = SearchByOptionsDepartment.List;
    }
}
