/*
 * Maps the server's deployment type from JSON as a plain string.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class ServerInfo
    {
        [JsonProperty("deploymentType")]
        public string DeploymentType { get; set; }
    }
}
