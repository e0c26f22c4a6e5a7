/*
 * Maps the get-department form to a command parameter set chosen by "Search By". "Department ID"
 * uses ByDepartmentId. "Filter" uses ByFilter when at least one filter is set and Default when
 * none is. The two filter-mode sets differ only by the Filters parameter, which is rendered as a
 * PowerShell expression. Any other Search By value throws a DiscoveryException.
 */
using System.Linq;
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetDepartmentFinalizer : ActivityFinalizerBase
    {
        public GetDepartmentFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            var searchBy = GetPropertyValue("Search By");

            switch (searchBy)
            {
                case "Department ID":
                    FinalizeSearchByDepartmentId();
                    break;
                case "Filter":
                    FinalizeSearchByFilter();
                    break;
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private void FinalizeSearchByDepartmentId()
        {
            // DepartmentId is the command name and "Department ID" the display name
            // GetDepartmentDesigner registers; the two must stay in step.
            Context.UseParameterSet("ByDepartmentId")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("DepartmentId")
                .ToParameter("Department ID");
        }

        private void FinalizeSearchByFilter()
        {
            // With no filter set, the Default set is chosen and Filters is left out entirely.
            // Limit, OrderBy and Descending are mapped in both branches.
            if (Context.ListFiltersThatAreSet().Any())
            {
                Context.UseParameterSet("ByFilter")
                    .SetParameter("Connection")
                    .ToParameter("Connection")
                    .SetParameter("Limit")
                    .ToParameter("Record Limit")
                    .SetParameter("Filters")
                    .ToFilterExpression(new PowerShellFormatProvider())
                    .SetParameter("OrderBy")
                    .ToParameter("Order By")
                    .SetParameter("Descending")
                    .ToParameter("Descending");
            }
            else
            {
                Context.UseParameterSet("Default")
                    .SetParameter("Connection")
                    .ToParameter("Connection")
                    .SetParameter("Limit")
                    .ToParameter("Record Limit")
                    .SetParameter("OrderBy")
                    .ToParameter("Order By")
                    .SetParameter("Descending")
                    .ToParameter("Descending");
            }
        }
    }

}
