/*
 * Maps any JSON resource that carries only a name; printing it gives that name, which may be null.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class NamedResource
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        public override string ToString() => Name;
    }
}
