/*
 * Defines the design-time shape of an activity that fetches employees, either one by ID or a
 * filtered, sorted list. The 'Search By' selection is resolved first and published as a discovery.
 * A mandatory Hashtable 'Connection' is always added, followed by either a mandatory long
 * 'Employee ID' with dynamic outputs, or limit, order and direction parameters with dynamic
 * outputs and filters. Both modes draw their fields from the provider's GetEmployeeOutputs, and
 * GetEmployeeFinalizer switches on the same 'Search By' strings and parameter labels.
 */
using System.Collections;
using System.Collections.Generic;

using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetEmployeeDesigner : 
        ActivityDesignerBase
    {
        /// <summary>
        /// Static and shared by every instance; these are the values offered by the 'Search By'
        /// discovery.
        /// </summary>
        private readonly static List<string> SearchByOptions = Strings.Display.SearchByOptionsEmployee.List;

        public GetEmployeeDesigner(IDesignContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            var searchBy = this.DesignSearchBy();
            this.DesignParameters(searchBy);
        }

        private void DesignParameters(string searchBy)
        {
            this.Context
                .AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);
            
            // GetEmployeeFinalizer switches on the same two strings, so a new option needs a case
            // in both classes; any other value throws.
            switch (searchBy)
            {
                case "Employee ID":
                    this.DesignSearchByEmployeeId();
                    break;

                case "Filter":
                    this.DesignSearchByFilter();
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// 'Record Limit' defaults to the command's LimitDefault, 'Order By' offers the values
        /// OrderByValues derives from the employee outputs, and 'Descending' defaults to false.
        /// </summary>
        private void DesignSearchByFilter()
        {
            this.Context
                .AddParameter("Record Limit")
                .WithDataType(typeof(int))
                .WithDefaultValue(Commands.GetEmployeeCommand.LimitDefault);

            this.Context
                .AddParameter("Order By")
                .WithDataType(typeof(string))
                .WithValues(OrderByValues(this.Provider.GetEmployeeOutputs));

            this.Context
                .AddParameter("Descending")
                .WithDataType(typeof(bool))
                .WithDefaultValue(false);

            // Outputs and filters come from the same provider list that fed the 'Order By' values.
            this.DesignDynamicOutputsAndFilters(this.Provider.GetEmployeeOutputs);
        }

        private void DesignSearchByEmployeeId()
        {
            this.Context
                .AddParameter("Employee ID")
                .WithDataType(typeof(long))
                .IsMandatory(true);

            // Only outputs are designed in this mode, with no filters; the finalizer's
            // 'ByEmployeeId' set passes no filter expression.
            this.DesignDynamicOutputs(this.Provider.GetEmployeeOutputs);
        }


        private string DesignSearchBy()
        {
            // Falls back to 'Employee ID' when nothing has been selected.
            var searchBy = this.Context
                .GetSelectionOrDefault("Search By", "Employee ID");

            this.Context.AddDiscovery("Search By")
                .WithValues(SearchByOptions)
                .WithValue(searchBy);

            return searchBy;
        }
    }
}
