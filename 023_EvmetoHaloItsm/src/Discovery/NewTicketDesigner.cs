/*
 * Designs the ticket creation activity in stages: an ITIL ticket type is chosen first, then a
 * ticket type, and design stops at whichever choice is still missing. Once a ticket type is known,
 * its outputs and one parameter per creatable field are added. The Connection parameter is then
 * made mandatory, and lookup-backed request properties, keyed by CreateOrUpdateTicketRequest
 * names, receive their allowed values.
 */
using System.Linq;
using Evmeto.HaloItsm.Commands;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Core.Internal.Models;
using Evmeto.HaloItsm.Internal;
using Evmeto.IntegrationModule.Discovery;


namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class NewTicketDesigner : TicketActivityDesigner<NewTicketCommand>
    {
        public NewTicketDesigner(IDesignContext context, IHaloConnection connection) : base(context, connection)
        {
        }

        public override void DesignActivity()
        {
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

            AddOutputsForTicketType(ticketType);
            AddParametersForTicketType(ticketType);

            AddSmartParameter(nameof(NewTicketCommand.Connection))
                .IsMandatory(true);

            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.TeamId), Teams);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.ImpactId), Impacts);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.ImpactLevel), Impacts);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.UrgencyId), Urgencies);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.Services), Services);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.ServiceId), Services);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.Category1), Category1);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.Category2), Category2);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.Category4), Category4);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.RiskLevel), RiskLevel);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.PriorityId), Priorities);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.SourceId), Source.Sources);
        }

        private void AddParametersForTicketType(TicketType ticketType)
        {
            // Fields are grouped by label so each label yields one parameter. A label appearing
            // more than once keeps its custom field; for example, a standard and a custom
            // "Summary" field produce only the custom one.
            var ticketFields = ticketType.Fields
                .Where(field => field.IsCreateSupported())
                .GroupBy(field => field.Label)
                .Select(group =>
                {
                    if (group.Count() != 1)
                    {
                        // First with a predicate throws InvalidOperationException if a duplicated
                        // label has no custom field.
                        return group.First(field => field.IsCustom);
                    }

                    return group.First();
                });

            foreach (var ticketField in ticketFields)
            {
                var builder = AddTicketParameter(ticketField);
                // Mandatory flags come from the ticket type's field definitions, so the fields
                // that type requires must be given when creating.
                builder.IsMandatory(ticketField.IsMandatory);
            }
        }
    }
}
