/*
 * Reads "locales" into an IList, which Json.NET fills with a List, plus the "next_page" string.
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetLocalesResponse : ZendeskResponse
    {
        [JsonProperty("locales")]
        public IList<Locale> Locales { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
