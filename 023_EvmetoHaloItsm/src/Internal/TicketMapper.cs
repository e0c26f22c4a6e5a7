/*
 * Builds create and update requests for Halo tickets and turns the returned tickets into
 * PowerShell objects. Ticket types are fetched again on each call. Statuses are loaded lazily on
 * the first lookup and then cached for the lifetime of the mapper. Map merges three sources into
 * sorted note properties: custom field display values, ticket-field properties labelled by the
 * ticket type, and [SmartOutput] properties. A label that is already present is kept.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Discovery;
using Evmeto.HaloItsm.Core.Internal.Models;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;

namespace Evmeto.HaloItsm.Internal
{
    internal sealed class TicketMapper
    {
        private readonly ITicketClient _ticketClient;
        private readonly ITicketTypeClient _ticketTypeClient;
        private readonly System.Lazy<Dictionary<int, TicketStatus>> _ticketStatusMap;

        public TicketMapper(
            ITicketClient ticketClient,
            ITicketTypeClient ticketTypeClient,
            ITicketStatusClient ticketStatusClient)
        {
            _ticketClient = EnsureThat.Ensure.Any.IsNotNull(ticketClient);
            _ticketTypeClient = EnsureThat.Ensure.Any.IsNotNull(ticketTypeClient);

            // The status list is fetched only when a status is first looked up. Duplicate status
            // Ids would make ToDictionary throw at that point.
            _ticketStatusMap = new System.Lazy<Dictionary<int, TicketStatus>>(
                () => ticketStatusClient.List()
                    .ToDictionary(x => x.Id, x => x));
        }

        public PSObject CreateTicket(int ticketTypeId, IDictionary<string, object> values)
        {
            var ticketType = GetTicketType(ticketTypeId);

            var request = new CreateOrUpdateTicketRequest(ticketType);
            request.SetValues(ticketType, values);

            return Map(_ticketClient.CreateOrUpdate(request));
        }

        public void DeleteTicket(int id, string reason)
        {
            _ticketClient.Delete(id, reason);
        }

        public PSObject GetTicket(int id)
        {
            return Map(_ticketClient.Get(id));
        }

        public IList<PSObject> GetTickets(ListTicketsRequest request)
        {
            // The ticket type is fetched once for the whole request and used to label every ticket
            // in the result.
            var ticketType = GetTicketType(request.TicketTypeId);

            return _ticketClient
                .List(request)
                .Select(x => Map(x, ticketType))
                .ToList();
        }

        public bool TryGetStatus(int id, out TicketStatus status)
        {
            return _ticketStatusMap.Value.TryGetValue(id, out status);
        }

        public PSObject UpdateTicket(int id, IDictionary<string, object> values)
        {
            // The existing ticket is read first to learn its ticket type. The Id is set after
            // SetValues, so the request targets that ticket.
            var existingTicket = _ticketClient.Get(id);
            var ticketType = GetTicketType(existingTicket.TicketTypeId);

            var request = new CreateOrUpdateTicketRequest(ticketType);
            request.SetValues(ticketType, values);
            request.Id = id;

            var ticket = _ticketClient.CreateOrUpdate(request);

            return Map(ticket);
        }

        private TicketType GetTicketType(int id)
        {
            return _ticketTypeClient.Get(id);
        }

        private PSObject Map(Ticket ticket, TicketType? ticketType = null)
        {
            // Without an explicit ticket type, the type embedded in the ticket itself is used.
            ticketType = ticketType ?? ticket.TicketType;

            // Keeping the first field for each Id prevents ToDictionary from throwing when a
            // ticket type lists the same field Id twice.
            var fieldMap = ticketType.Fields
                .GroupBy(x => x.Id)
                .ToDictionary(x => x.Key, x => x.First());

            // Labels are kept sorted, so the resulting object lists its properties in label order.
            var valueMap = new SortedDictionary<string, object?>();

            void AddPropertyValue(string label, object? value)
            {
                // Reference values are reduced to their Name so the output holds plain text.
                if (value is IReferenceValue referenceValue)
                {
                    valueMap[label] = referenceValue.Name;
                    return;
                }

                valueMap[label] = value;
            }

            // Custom fields come first and are written directly, so later passes cannot replace
            // them. Among custom fields with the same label, the last one wins.
            foreach (var customField in ticket.CustomFields)
            {
                var label = fieldMap.TryGetValue(customField.Id, out var field)
                    ? field.Label
                    : customField.Label;

                // For example, "Date & Time Logged" becomes "Date Logged", then "DateLogged".
                label = label.ToCamelCase();

                valueMap[label] = customField.Display;
            }

            // Extract ticket fields that we haven't retrieved from a custom field
            foreach (var propertyInfo in typeof(Ticket).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var propertyFieldId = propertyInfo.GetCustomAttribute<TicketFieldAttribute>()?.Id;

                if (!propertyFieldId.HasValue)
                {
                    continue;
                }

                // A ticket-field property is output only when its field Id belongs to the ticket
                // type's fields.
                if (!fieldMap.TryGetValue(propertyFieldId.Value, out var field))
                {
                    continue;
                }

                var label = field.Label.ToCamelCase();

                if (valueMap.ContainsKey(label))
                {
                    continue;
                }

                AddPropertyValue(label, propertyInfo.GetValue(ticket));
            }

            // Extract any properties marked as [SmartOutput]
            foreach (var propertyInfo in typeof(Ticket).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Properties tagged as ticket fields are excluded here even when the previous pass
                // skipped them.
                if (propertyInfo.GetCustomAttribute<TicketFieldAttribute>() is not null)
                {
                    continue;
                }

                if (propertyInfo.GetCustomAttribute<SmartOutputAttribute>() is not { } smartOutputAttribute)
                {
                    continue;
                }

                var label = smartOutputAttribute.Label.IfNullOrEmpty(propertyInfo.Name);

                if (valueMap.ContainsKey(label))
                {
                    continue;
                }

                AddPropertyValue(label, propertyInfo.GetValue(ticket));
            }

            // TicketType and Status overwrite any earlier entries with the same label. Status is
            // added only when its Id is found in the cached map.
            valueMap["TicketType"] = ticketType?.Name;

            if (TryGetStatus(ticket.StatusId, out var status))
            {
                valueMap["Status"] = status.Name;
            }

            var psObject = valueMap.ToPsObject();
            // The Ticket type name is inserted first in the object's type names, so PowerShell
            // treats the object as a Ticket.
            psObject.SetTypeInformation(typeof(Ticket));

            return psObject;
        }
    }
}
