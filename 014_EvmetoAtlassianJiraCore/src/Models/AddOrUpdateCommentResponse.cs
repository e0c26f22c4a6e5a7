using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response for the API <see cref="JiraOnlineApi.AddCommentAsync(string,string,CommentRequest)"/>
    /// </summary>
#endif
    internal sealed class AddOrUpdateCommentResponse
    {
        /// <summary>
        /// Comment ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
