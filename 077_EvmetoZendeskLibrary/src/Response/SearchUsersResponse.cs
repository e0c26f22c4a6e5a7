/*
 * Binds the "results" array to Users and the "next_page" string to NextPage, each null when the
 * JSON omits it.
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class SearchUsersResponse : ZendeskResponse
    {
        [JsonProperty("results")]
        public List<User> Users { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
