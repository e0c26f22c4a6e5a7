using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// Value of a customer request type field.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class CustomRequestTypeResponse
    {
        /// <summary>
        /// Only the request type's name is used, through ToString.
        /// </summary>
        [JsonProperty("requestType")]
        public NamedResource RequestType { get; set; }

        public override string ToString()
        {
            // Empty when the request type or its name is missing.
            return RequestType?.Name ?? string.Empty;
        }
    }
}
