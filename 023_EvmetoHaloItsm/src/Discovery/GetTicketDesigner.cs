using System.Linq;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Commands;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Internal;
using Evmeto.IntegrationModule.Discovery;
using TicketStatus = Evmeto.HaloItsm.Core.Models.TicketStatus;


namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetTicketDesigner : TicketActivityDesigner<GetTicketCommand>
    {
        public GetTicketDesigner(IDesignContext context, IHaloConnection connection) : base(context, connection)
        {
        }

        public override void DesignActivity()
        {
            // A null result ends design here, because every later step needs the chosen ITIL type
            // and then the ticket type.
            var itilTicketType = AddItilTicketTypeDiscovery();
            if (itilTicketType is null)
            {
                return;
            }

            var ticketType = AddTicketTypeDiscovery(itilTicketType);
            if (ticketType is null)
            {
                return;
            }

            // Without a stored "Search By" choice, the filter set is used.
            if (!TryGetDiscoveryParameter("Search By", out string parameterSetName))
            {
                parameterSetName = "Default";
            }

            // The option names double as parameter set names, because the chosen value goes to
            // DesignUsingParameterSet.
            AddDiscovery("Search By")
                .WithValue(parameterSetName)
                .WithOption("ID")
                    .WithDisplayName("Ticket ID")
                .WithOption("Default")
                    .WithDisplayName("Filters");

            // Outputs depend only on the ticket type, so they are added for both the ID and the
            // filter search.
            AddOutputsForTicketType(ticketType);
            DesignUsingParameterSet(parameterSetName);

            // Lookup lists, extra filters and sorting apply only to the filter set; an ID search
            // takes none of them.
            if (parameterSetName == "Default")
            {
                AddAllowedValues(nameof(GetTicketCommand.TeamId), Teams);
                AddAllowedValues(nameof(GetTicketCommand.SiteId), Sites);
                AddAllowedValues(nameof(GetTicketCommand.CategoryId), Category1);

                // These are only valid for the ticket type we're filtering on
                // At run time, you will need to lookup the status by name
                // and set StatusId in the Smart Activity accordingly
                AddAllowedValues(nameof(GetTicketCommand.StatusId), GetTicketStatus(ticketType));

                // We only have the output facets for the parameters to pass to the smart activity when running
                // Add as non-smart parameters to avoid the need to regenerate the smart activity
                AddFilter<string>(nameof(Ticket.ClientName));
                AddFilter<string>(nameof(Ticket.SiteName));
                AddFilter<System.DateTime>(nameof(Ticket.DateReported));
                AddFilter<System.DateTime>(nameof(Ticket.DateAssigned));
                AddFilter<System.DateTime>(nameof(Ticket.DateClosed));
                AddFilter<string>(nameof(Ticket.Summary));
                AddFilter<string>(nameof(Ticket.Details));
                AddFilter<string>(nameof(Ticket.TeamName));
                AddFilter<string>(nameof(GetTicketCommand.Username));
                AddFilter<bool>(nameof(GetTicketCommand.IsFlagged));

                // Sort choices come from the Ticket model and are added only when the set exposes
                // OrderBy.
                if (TryGetParameter(nameof(GetTicketCommand.OrderBy), out var builder))
                {
                    builder.WithSortOptions<Ticket>();
                }
            }
        }
    }
}
