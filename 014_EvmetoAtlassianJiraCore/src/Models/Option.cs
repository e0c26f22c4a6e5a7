using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Option
    /// </summary>
#endif
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class OptionResponse
    {
        /// <summary>
        /// Value
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Value;
        }
    }

#if INTERNALAPI
    /// <summary>
    /// Option with a child
    /// </summary>
#endif
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class OptionWithChildResponse
    {
        /// <summary>
        /// Option value
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// Child option
        /// </summary>
        [JsonProperty("child")]
        public OptionResponse Child { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (Child != null)
            {
                return $"{Value} - {Child}";
            }
            return Value;
        }
    }
}
