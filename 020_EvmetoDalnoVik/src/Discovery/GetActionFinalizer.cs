/*
 * Maps the get-action form to a command parameter set chosen by "Search By". "Action ID" uses
 * ByActionId. "Filter" uses ByFilter when at least one filter is set and Default when none is. The
 * two filter-mode sets differ only by the Filters parameter, which is rendered as a PowerShell
 * expression from the set filters. Any other Search By value throws a DiscoveryException.
 */
using System.Linq;
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetActionFinalizer : ActivityFinalizerBase
    {
        public GetActionFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            var searchBy = GetPropertyValue("Search By");

            switch (searchBy)
            {
                case "Action ID":
                    FinalizeSearchByActionId();
                    break;
                case "Filter":
                    FinalizeSearchByFilter();
                    break;
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private void FinalizeSearchByActionId()
        {
            // Command names on the left (ActionId) map to designer display names on the right
            // (Action ID); both spellings must stay in step with GetActionDesigner.
            Context.UseParameterSet("ByActionId")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("ActionId")
                .ToParameter("Action ID");
        }

        private void FinalizeSearchByFilter()
        {
            // With no filter set, the Default set is chosen, so no Filters parameter is passed at
            // all instead of an empty expression. Limit, OrderBy and Descending are mapped in both
            // branches.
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
