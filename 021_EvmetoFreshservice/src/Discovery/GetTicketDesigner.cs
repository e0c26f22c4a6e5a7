/*
 * Designs the get-ticket activity in four ordered steps. It reads the search-by choice, offers a
 * workspace choice when there is more than one workspace, loads the readable ticket fields for
 * that workspace, then adds inputs and dynamic outputs. Fields are fetched after the workspace
 * step so that outputs reflect the chosen workspace. Filter options come from the activity's
 * module configuration, sorted by name. Requester email adds an optional filter, and ticket ID
 * adds an include-assets switch. Unknown choices throw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.Freshservice.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetTicketDesigner : TicketActivityDesigner
    {
        /// <summary>
        /// Default search-by value, also used as the case label for the filter-only branch.
        /// </summary>
        private const string FreshserviceFilter = "Freshservice Filter";

        private static readonly List<string> SearchByOptions = Names.Discovery.SearchByOptionsTicket.List;

        public GetTicketDesigner(IDesignContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            var searchBy = DesignSearchBy();
            var workspace = DesignWorkspace();
            // Keeps only fields a get can return; with no workspace chosen, the unscoped field
            // list is used.
            var fields = GetTicketFields(workspace).Where(f => f.CanGet).ToList();
            DesignParams(searchBy);
            DesignDynamicOutputs(fields);
        }

        private void DesignParams(string searchBy)
        {
            Context.AddParameter(Names.Parameter.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);

            switch (searchBy)
            {
                // Filter-only search: the filter is mandatory, dynamic and tagged with its own
                // name. It preselects the alphabetically first configured filter, or null when
                // none is configured.
                case FreshserviceFilter:
                    Context.AddParameter(Names.Parameter.Filter)
                           .WithOptions(FilterOptions)
                           .WithDefaultValue(FilterOptions.FirstOrDefault())
                           .WithDataType(typeof(string))
                           .IsMandatory(true)
                           .IsDynamic(true)
                           .WithTag(Names.Parameter.Filter);
                    break;

                // Email search: the email is required and the filter becomes an optional
                // refinement with the same options and default.
                case Names.Discovery.SearchByOptionsTicket.RequesterEmail:
                    Context.AddParameter(Names.Parameter.Email)
                           .WithDataType(typeof(string))
                           .IsMandatory(true);
                    Context.AddParameter(Names.Parameter.Filter)
                           .WithOptions(FilterOptions)
                           .WithDefaultValue(FilterOptions.FirstOrDefault())
                           .WithDataType(typeof(string))
                           .IsDynamic(true)
                           .WithTag(Names.Parameter.Filter);
                    break;

                case Names.Discovery.SearchByOptionsTicket.RequesterId:
                    Context.AddParameter(Names.Parameter.RequesterId)
                           .WithDataType(typeof(long))
                           .IsMandatory(true);
                    break;

                // Ticket ID lookup adds an optional PowerShell switch parameter for including
                // assets.
                case Names.Discovery.SearchByOptionsTicket.TicketId:
                    Context.AddParameter(Names.Parameter.TicketId).WithDataType(typeof(long)).IsMandatory(true);
                    Context.AddParameter(Names.Parameter.IncludeAssets).WithDataType(typeof(System.Management.Automation.SwitchParameter));
                    break;

                // All tickets needs only the connection added above.
                case Names.Discovery.SearchByOptionsTicket.All:
                    break;

                default:
                    throw ExceptionFactory.InvalidOption(Names.Discovery.Search_By, searchBy);
            }
        }

        private string DesignSearchBy()
        {
            // An activity with no search-by choice yet starts in filter mode.
            var searchByOption = Context.GetSelectionOrDefault(Names.Discovery.Search_By, FreshserviceFilter);

            Context.AddDiscovery(Names.Discovery.Search_By)
                   .WithOptions(SearchByOptions)
                   .WithValue(searchByOption);

            return searchByOption;
        }

        /// <summary>
        /// Names of the configured filters for the get-ticket activity, sorted; an empty list when
        /// nothing is configured, which makes the default filter null.
        /// </summary>
        private IEnumerable<string> FilterOptions
        {
            get
            {
                // The null-conditional chain falls back to a new empty list when the configuration
                // entry or its filter collection is missing.
                var options = GetTicketConfiguration?.Filters?.Select(f => f.Name).ToList() ?? new List<string>();
                options.Sort();
                return options;
            }
        }

        private IEnumerable<string> ViewOptions
        {
            get
            {
                // Same shape as FilterOptions but over the configured views.
                var options = GetTicketConfiguration?.Views?.Select(f => f.Name).ToList() ?? new List<string>();
                options.Sort();
                return options;
            }
        }

        /// <summary>
        /// Finds the get-ticket entry in the module configuration by activity name, or null when
        /// absent; looked up again on each access.
        /// </summary>
        private ModuleConfiguration.ActivityConfiguration GetTicketConfiguration => ModuleConfiguration.Activities.FirstOrDefault(a => a.Name == Names.Activity.GetFreshserviceTicket);
    }
}
