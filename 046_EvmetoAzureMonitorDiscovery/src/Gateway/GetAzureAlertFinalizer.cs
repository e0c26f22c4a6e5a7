/*
 * Turns the choices made in GetAzureAlertDesigner into a command call by selecting a parameter set
 * and wiring design parameters to command parameters of the same name. Search By chooses between
 * the ID lookup and the filtered query; for a filtered query, the time-range choices pick one of
 * three parameter sets.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Azure.Monitor.Discovery.Exceptions;
using Evmeto.IntegrationModule.Common;
using System.Linq;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
{
    public class GetAzureAlertFinalizer : AzureActivityFinalizer
    {
        public GetAzureAlertFinalizer(IFinalizeContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        private const string Yes = "Yes";

        public override void FinalizeActivity()
        {
            var searchBy = GetPropertyValue("Search By");
            
            switch (searchBy)
            {
                case "Alert ID":
                    FinalizeGetById();
                    break;
                case "Filters":
                    FinalizeGetByFilters();
                    break;
                default:
                    // A missing or unexpected Search By value ends finalization with a
                    // DiscoveryException naming that value.
                    throw ExceptionFactory.InvalidOptionEx("Search By", searchBy);
            }
        }

        private void FinalizeGetById()
        {
            Context.UseParameterSet("GetById")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("AlertId").ToParameter("AlertId");
        }

        private void FinalizeGetByFilters()
        {
            var timeRange = GetPropertyValue("Time Range");
            var customTimeRange = GetPropertyValue("Custom Time Range");

            ICommandActivityBuilder useParameterSet;
            // Custom Time Range is checked before Time Range, matching the designer, where a
            // custom range replaces the preset list; if neither is "Yes", the "Default" set is
            // used.
            if (customTimeRange == Yes)
            {
                useParameterSet = Context.UseParameterSet("CustomTimeRange")
                    .SetParameter("Start").ToParameter("Start")
                    .SetParameter("End").ToParameter("End");
            }
            else if (timeRange == Yes)
            {
                useParameterSet = Context.UseParameterSet("TimeRange")
                    .SetParameter("TimeRange").ToParameter("TimeRange");
            }
            else
            {
                useParameterSet = Context.UseParameterSet("Default");
            }

            // Whichever set was chosen also receives the connection and sort parameters.
            useParameterSet.SetParameter("Connection").ToParameter("Connection")
                .SetParameter("SortBy").ToParameter("SortBy")
                .SetParameter("Ascending").ToParameter("Ascending");

            // The Filters parameter is bound only when at least one filter is set, and it is
            // rendered as an expression through PowerShellFormatProvider.
            if (Context.ListFiltersThatAreSet().Any())
            {
                useParameterSet.SetParameter("Filters")
                    .ToFilterExpression(new PowerShellFormatProvider());
            }
        }
    }
}
