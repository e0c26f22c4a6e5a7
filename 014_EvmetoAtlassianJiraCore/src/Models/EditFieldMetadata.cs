using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Metadata for a field on an update request
    /// </summary>
#endif
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class EditFieldMetadata : InputFieldMetadata
    {
        /// <inheritdoc/>
        public override string ToString()
        {
            return Name;
        }
    }

#if INTERNALAPI
    /// <summary>
    /// Metadata for a field on a creation request
    /// </summary>
#endif
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class CreateFieldMetadata : InputFieldMetadata
    {
        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("fieldId")]
        public string Id { get; set; }

        /// <summary>
        /// ID or key
        /// </summary>
        public string FieldIdOrKey
        {
            get
            {
                if (!string.IsNullOrEmpty(Key))
                {
                    return Key;
                }
                return Id;
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{Name} {FieldIdOrKey}";
        }
    }
}
