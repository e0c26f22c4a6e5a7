/*
 * Finalizes the ticket lookup activity. Nothing happens until a ticket type has been chosen; then
 * the chosen search parameter set is finalized, and for the Default set TicketType is fixed as a
 * constant. The class is also its own custom formatter, turning a status name into its numeric ID
 * when formatted with the StatusId format.
 */
using System;
using System.Linq;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Commands;
using Evmeto.IntegrationModule.Discovery;


namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class GetTicketFinalizer : ActivityFinalizerBase<GetTicketCommand>, IFormatProvider, ICustomFormatter
    {
        public GetTicketFinalizer(IFinalizeContext context, IHaloConnection connection) : base(context, connection)
        {
        }

        string ICustomFormatter.Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (format is nameof(GetTicketCommand.StatusId))
            {
                // An unknown name yields null here, so an unmatched status formats as null rather
                // than as the name.
                var status = GetTicketStatus(arg?.ToString());
                return status?.ToString();
            }

            return arg?.ToString();
        }

        object IFormatProvider.GetFormat(Type formatType)
        {
            if (formatType != typeof(ICustomFormatter))
            {
                return null;
            }

            return this;
        }

        public override void FinalizeActivity()
        {
            var ticketType = GetDiscoveryValue<int?>("Ticket Type");
            if (ticketType == null)
            {
                return;
            }

            if (!TryGetDiscoveryParameter("Search By", out string parameterSetName))
            {
                parameterSetName = "Default";
            }

            FinalizeParameterSet(parameterSetName);

            if (parameterSetName == "Default")
            {
                SetParameter(nameof(GetTicketCommand.TicketType)).ToConstantValue(ticketType);
            }
        }

        private int? GetTicketStatus(string name)
        {
            if (name is null)
            {
                return null;
            }

            // Statuses are fetched on every call, and ToDictionary throws if two statuses share a
            // name. The lookup is case-sensitive: a status "Open" with Id 3 maps "Open" to 3 but
            // "open" to null.
            var ticketStatus = Connection.TicketStatus.List().ToDictionary(x => x.Name, x => x);
            return ticketStatus.TryGetValue(name, out var status) ? status.Id : (int?)null;
        }
    }
}
