/*
 * Maps the add-ticket-note activity onto the "Default" parameter set. Connection, TicketId and the
 * two attachment parameters pass straight through by name, and Values is built as a hashtable
 * expression formatted with a PowerShellFormatProvider.
 */
using Evmeto.Freshservice.Core.Service;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    internal class AddTicketNoteFinalizer : FreshserviceFinalizer
    {
        public AddTicketNoteFinalizer(IFinalizeContext context, IFreshservice service)
            : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                   .SetParameter("Connection")
                   .ToParameter("Connection")
                   .SetParameter("TicketId")
                   .ToParameter("TicketId")
                   .SetParameter("Values")
                   .ToHashTableExpression(new PowerShellFormatProvider())
                   .SetParameter("AttachmentFileName")
                   .ToParameter("AttachmentFileName")
                   .SetParameter("AttachmentContent")
                   .ToParameter("AttachmentContent");
        }
    }
}
