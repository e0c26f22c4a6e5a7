using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Model representing a suggestion for JQL auto-complete.
    /// </summary>
#endif
    public sealed class FieldAutomationCompleteSuggestions
    {
        /// <summary>
        /// Display name
        /// </summary>
        /// <remarks>
        /// This can include HTML, including partial HTML that will have the lexeme highlighted
        /// </remarks>
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Value
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
