/*
 * Designs the ticket update activity. After the ITIL ticket type and ticket type discoveries are
 * resolved, it adds one parameter per updatable field, the type's outputs, and mandatory
 * Connection and TicketId parameters. It also adds a StatusId parameter limited to that type's
 * statuses and allowed values for lookup-backed properties. Design stops early while either
 * discovery is still unresolved.
 */
using System.Linq;
using Evmeto.HaloItsm.Commands;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Core.Internal.Models;
using Evmeto.HaloItsm.Internal;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.HaloItsm.Core;
using TicketStatus = Evmeto.HaloItsm.Core.Models.TicketStatus;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class SetTicketDesigner : TicketActivityDesigner<SetTicketCommand>
    {
        public SetTicketDesigner(IDesignContext context, IHaloConnection connection) : base(context, connection)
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

            AddParametersForTicketType(ticketType);
            AddOutputsForTicketType(ticketType);

            AddSmartParameter(nameof(SetTicketCommand.Connection))
                .IsMandatory(true);

            AddSmartParameter(nameof(SetTicketCommand.TicketId))
                .IsMandatory(true);

            // StatusId is added as a dynamic integer parameter whose allowed values come only from
            // the statuses of the chosen ticket type.
            AddParameter(nameof(CreateOrUpdateTicketRequest.StatusId))
                .IsDynamic(true)
                .WithDataType<int>()
                .WithAllowedValues(GetTicketStatus(ticketType));

            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.TeamId), Teams);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.ImpactId), Impacts);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.ImpactLevel), Impacts);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.UrgencyId), Urgencies);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.Services), Services);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.ServiceId), Services);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.PriorityId), Priorities);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.Category1), Category1);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.Category2), Category2);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.Category4), Category4);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.RiskLevel), RiskLevel);
            AddAllowedValues(nameof(CreateOrUpdateTicketRequest.SourceId), Source.Sources);
        }

        private void AddParametersForTicketType(TicketType ticketType)
        {
            // Only update-supported fields qualify, and fields sharing a label collapse to one
            // parameter that prefers the custom field, so a standard and a custom "Category" field
            // yield just the custom one.
            var ticketFields = ticketType.Fields
                .Where(field => field.IsUpdateSupported())
                .GroupBy(field => field.Label)
                .Select(group =>
                {
                    if (group.Count() != 1)
                    {
                        // If a repeated label has no custom field, First throws
                        // InvalidOperationException.
                        return group.First(field => field.IsCustom);
                    }

                    return group.First();
                });

            foreach (var ticketField in ticketFields)
            {
                // The field definitions' IsMandatory is not applied here, unlike in the creation
                // designer.
                AddTicketParameter(ticketField);
            }
        }
    }
}
