/*
 * Maps an option from JSON that may carry one nested child option.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class OptionWithChildResponse
    {
        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("child")]
        public OptionResponse Child { get; set; }

        public override string ToString()
        {
            if (Child != null)
            {
                // With a child, "Hardware" and "Laptop" print as "Hardware - Laptop"; without a
                // child, only Value prints.
                return $"{Value} - {Child.Value}";
            }

            return Value;
        }
    }
}
