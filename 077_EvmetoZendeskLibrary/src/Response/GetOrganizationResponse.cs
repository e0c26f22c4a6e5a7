/*
 * Wraps a single Organization deserialized from the "organization" key, alongside the inherited
 * error fields.
 */
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetOrganizationResponse : ZendeskResponse
    {
        [JsonProperty("organization")]
        public Organization Organization { get; set; }
    }
}
