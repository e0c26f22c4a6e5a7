/*
 * Turns the design-time choices for the alert fetch into a concrete command invocation.
 * FinalizeActivity reads the Search By property and takes either the GetById path or the filter
 * path. The filter path picks one of three parameter sets from the time range properties, then
 * maps the shared parameters onto it.
 */
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Azure.Monitor.Exceptions;

namespace Evmeto.Azure.Monitor.Discovery
{
    public class GetAzureAlertFinalizer :AzureActivityFinalizer
    {
        private const string Yes = "Yes";

        public GetAzureAlertFinalizer(IFinalizeContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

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
                    // Any Search By value other than the two literal options stops finalization
                    // with an exception.
                    throw ExceptionFactory.InvalidOptionEx("Search By", searchBy);
            }
        }

        private void FinalizeGetById()
        {
            Context.UseParameterSet("GetById")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("AlertId")
                .ToParameter("AlertId");
        }

        private void FinalizeGetByFilters()
        {
            var timeRange = GetPropertyValue("Time Range");
            var customTimeRange = GetPropertyValue("Custom Time Range");

            ICommandActivityBuilder builder;
            // Custom Time Range is tested first because the designer only offers it when Time
            // Range is Yes, so with both set to Yes the CustomTimeRange set with Start and End is
            // used.
            if (customTimeRange == Yes)
            {
                builder = Context.UseParameterSet("CustomTimeRange")
                    .SetParameter("Start")
                    .ToParameter("Start")
                    .SetParameter("End")
                    .ToParameter("End");
            }
            else if (timeRange == Yes)
            {
                builder = Context.UseParameterSet("TimeRange")
                    .SetParameter("TimeRange")
                    .ToParameter("TimeRange");
            }
            else
            {
                builder = Context.UseParameterSet("Default");
            }

            // Each name here repeats one that the designer added and is mapped onto the command
            // parameter of the same name.
            builder.SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("SortBy")
                .ToParameter("SortBy")
                .SetParameter("Ascending")
                .ToParameter("Ascending");

            // Filters is passed only when at least one filter is set, and it is rendered as a
            // PowerShell-formatted expression.
            if (Context.ListFiltersThatAreSet().Any())
            {
                builder.SetParameter("Filters")
                    .ToFilterExpression(new PowerShellFormatProvider());
            }
        }
    }
}
