using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// Class to handle getting projects response.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class GetProjectsResponse
    {
        /// <summary>
        /// Mapped from the "values" array in the JSON.
        /// </summary>
        private List<Project> _values;

        [JsonProperty("maxResults")]
        public int MaxResults { get; set; }

        [JsonProperty("startAt")]
        public int StartAt { get; set; }

        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating whether this is the last page of results.
        /// </summary>
        [JsonProperty("isLast")]
        public bool IsLast { get; set; }

        /// <summary>
        /// Gets or sets a list of projects.
        /// </summary>
        [JsonProperty("values")]
        public List<Project> Projects
        {
            // Reads as an empty list when "values" is absent.
            get { return _values ?? (_values = new List<Project>()); }
            set { _values = value; }
        }
    }
}
