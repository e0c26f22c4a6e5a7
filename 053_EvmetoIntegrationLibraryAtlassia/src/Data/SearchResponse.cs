/*
 * Holds one page of search results: StartAt, MaxResults and Total describe the paging, Issues the
 * returned issues, and Names and Schema stay raw JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class SearchResponse
    {
        public int StartAt { get; set; }
        public int MaxResults { get; set; }
        public int Total { get; set; }
        public string Expand { get; set; }
        public List<Issue> Issues { get; set; }
        public JToken Names { get; set; }
        public JToken Schema { get; set; }
    }
}
