/*
 * Request body that holds the caller's note field dictionary, by reference, as its helpdesk_note
 * member.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class AddTicketNoteRequestBody
    {
        public AddTicketNoteRequestBody(IDictionary<string, object> noteData)
        {
            helpdesk_note = noteData;
        }

        public IDictionary<string, object> helpdesk_note { get; }
    }
}
