/*
 * Holds one issue from a search result, with its field values kept as raw JSON in Fields.
 */
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class Issue
    {
        public string Id { get; set; }
        public string Key { get; set; }
        public string Expand { get; set; }
        public JObject Fields { get; set; }
    }
}
