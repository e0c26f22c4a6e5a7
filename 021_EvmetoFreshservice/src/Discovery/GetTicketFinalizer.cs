/*
 * Maps the search-by and workspace choices saved for the get-ticket activity onto a parameter set.
 * Each branch keeps the builder it creates, so a workspace ID can be appended afterwards as a
 * constant resolved at finalize time from the workspace name. Filter values are bound through a
 * GetTicketFormatProvider given the get-ticket configuration. Ticket ID lookups never receive a
 * workspace ID, and unknown choices throw before any workspace handling.
 */
using System.Linq;
using Evmeto.Freshservice.Core.Extensions;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetTicketFinalizer : FreshserviceFinalizer
    {
        public GetTicketFinalizer(IFinalizeContext context, IFreshservice service) : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            var searchBy = GetPropertyValue(Names.Discovery.Search_By);
            // Null or empty when no workspace was chosen at design time.
            var workspace = GetPropertyValue(Names.Discovery.Workspace);

            // Declared outside the switch because the workspace step below extends whichever set
            // was chosen; every branch that does not throw assigns it.
            ICommandActivityBuilder activityFinalizer;

            switch (searchBy)
            {
                // Filter search passes the filter value through a format provider built from the
                // get-ticket configuration.
                case Names.Discovery.SearchByOptionsTicket.FreshserviceFilter:
                    activityFinalizer = Context.UseParameterSet(Names.ParameterSet.ByFilter)
                                               .SetParameter(Names.Parameter.Connection)
                                               .ToParameter(Names.Parameter.Connection)
                                               .SetParameter(Names.Parameter.Filter)
                                               .ToParameter(Names.Parameter.Filter, new GetTicketFormatProvider(GetTicketConfiguration));
                    break;

                // Email search binds the email and the optional filter, formatted the same way as
                // in the filter-only case.
                case Names.Discovery.SearchByOptionsTicket.RequesterEmail:
                    activityFinalizer = Context.UseParameterSet(Names.ParameterSet.ByEmail)
                                               .SetParameter(Names.Parameter.Connection)
                                               .ToParameter(Names.Parameter.Connection)
                                               .SetParameter(Names.Parameter.Email)
                                               .ToParameter(Names.Parameter.Email)
                                               .SetParameter(Names.Parameter.Filter)
                                               .ToParameter(Names.Parameter.Filter, new GetTicketFormatProvider(GetTicketConfiguration));
                    break;

                case Names.Discovery.SearchByOptionsTicket.RequesterId:
                    activityFinalizer = Context.UseParameterSet(Names.ParameterSet.ByRequesterId)
                                               .SetParameter(Names.Parameter.Connection)
                                               .ToParameter(Names.Parameter.Connection)
                                               .SetParameter(Names.Parameter.RequesterId)
                                               .ToParameter(Names.Parameter.RequesterId);
                    break;

                // ID lookup also forwards the include-assets switch.
                case Names.Discovery.SearchByOptionsTicket.TicketId:
                    activityFinalizer = Context.UseParameterSet(Names.ParameterSet.ById)
                                               .SetParameter(Names.Parameter.Connection)
                                               .ToParameter(Names.Parameter.Connection)
                                               .SetParameter(Names.Parameter.TicketId)
                                               .ToParameter(Names.Parameter.TicketId)
                                               .SetParameter(Names.Parameter.IncludeAssets)
                                               .ToParameter(Names.Parameter.IncludeAssets);
                    break;
                case Names.Discovery.SearchByOptionsTicket.All:
                    activityFinalizer = Context.UseParameterSet(Names.ParameterSet.Default)
                                               .SetParameter(Names.Parameter.Connection)
                                               .ToParameter(Names.Parameter.Connection);
                    break;
                // Unknown or null choices throw here, so nothing below runs for them.
                default:
                    throw ExceptionFactory.InvalidOption(Names.Discovery.Search_By, searchBy);
            }

            // Stops when no workspace was chosen, and always for a ticket ID lookup. searchBy
            // cannot be null here, because the switch has already thrown for null.
            if (workspace.IsNullOrEmpty() || searchBy.Equals(Names.Discovery.SearchByOptionsTicket.TicketId))
            {
                return;
            }

            // Resolves the name to its ID through the shared provider at finalize time and binds
            // it as a fixed value rather than a runtime parameter.
            var workspaceId = WorkspaceProvider.Instance.GetWorkspaceId(workspace, Service);
            activityFinalizer.SetParameter(Names.Parameter.WorkspaceId).ToConstantValue(workspaceId);
        }

        /// <summary>
        /// Same configuration lookup as the designer uses, returning null when the activity has no
        /// entry.
        /// </summary>
        private ModuleConfiguration.ActivityConfiguration GetTicketConfiguration => ModuleConfiguration.Activities.FirstOrDefault(a => a.Name == Names.Activity.GetFreshserviceTicket);
    }
}
