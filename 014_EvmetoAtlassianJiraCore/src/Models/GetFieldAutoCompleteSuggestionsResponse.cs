using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response for a request <see cref="JiraOnlineApi.GetFieldAutoCompleteSuggestionsAsync"/>
    /// </summary>
#endif
    public sealed class GetFieldAutoCompleteSuggestionsResponse
    {
        private List<FieldAutomationCompleteSuggestions> _results;

        /// <summary>
        /// List of results
        /// </summary>
        [JsonProperty("results")]
        public List<FieldAutomationCompleteSuggestions> Results
        {
            get { return _results ?? (_results = new List<FieldAutomationCompleteSuggestions>()); }
            set { _results = value; }
        }
    }
}
