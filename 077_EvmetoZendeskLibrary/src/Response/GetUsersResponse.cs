/*
 * List of users from "users" with a "next_page" string, inheriting the error, description and
 * details fields.
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
   public class GetUsersResponse : ZendeskResponse
    {
        [JsonProperty("users")]
        public List<User> Users { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
