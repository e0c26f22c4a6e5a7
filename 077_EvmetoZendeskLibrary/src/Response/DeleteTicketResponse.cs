/*
 * Adds nothing to the base response, so only its error fields deserialize.
 */
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
     public class DeleteTicketResponse : ZendeskResponse
    {

    }
}
