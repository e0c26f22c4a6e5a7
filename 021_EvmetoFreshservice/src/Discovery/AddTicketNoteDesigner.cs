/*
 * Designs the add-ticket-note activity. It first reads the "With Attachment" yes/no choice and
 * publishes it again as a discovery. The answer decides whether the two attachment parameters are
 * added after the fixed Connection and TicketId. It then adds a dynamic input for each ticket-note
 * field that has CanCreate set, and declares a long output.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    internal class AddTicketNoteDesigner : FreshserviceDesigner
    {
        public AddTicketNoteDesigner(IDesignContext context, IFreshservice service)
            : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            // The attachment choice is resolved before the parameters are designed, because it
            // decides whether DesignParameters stops after TicketId or goes on to add the
            // attachment pair.
            bool withAttachment = DesignWithAttachment();

            DesignParameters(withAttachment);
            DesignDynamicInputs(TicketNoteFields, true);
            Context.AddOutputType(typeof(long));
        }

        private void DesignParameters(bool withAttachment)
        {
            Context.AddParameter("Connection")
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);

            Context.AddParameter("TicketId")
                   .WithDataType(typeof(long))
                   .IsMandatory(true)
                   .WithDescription("Account specific ID for the ticket the note is to be added to.");

            // With "No", which is also the fallback when nothing is selected, the activity has
            // only Connection and TicketId.
            if (!withAttachment)
            {
                return;
            }

            Context.AddParameter("AttachmentFileName")
                   .WithDataType(typeof(string))
                   .IsMandatory(true);

            Context.AddParameter("AttachmentContent")
                   .WithDataType(typeof(byte[]))
                   .IsMandatory(true);
        }

        private bool DesignWithAttachment()
        {
            string selection = Context.GetSelectionOrDefault("With Attachment", "No");

            Context.AddDiscovery("With Attachment")
                   .WithOptions(Domain.Names.Discovery.YesNoOptions.List)
                   .WithValue(selection);

            // Only the exact string "Yes" turns attachments on; any other value, including a
            // differently cased "yes", counts as no.
            return selection == "Yes";
        }

        /// <summary>
        /// Queries the service again on every read and keeps only the fields whose CanCreate flag
        /// is set.
        /// </summary>
        private List<FieldInfo> TicketNoteFields => Service.GetTicketNoteFields().Where(f => f.CanCreate).ToList();
    }
}
