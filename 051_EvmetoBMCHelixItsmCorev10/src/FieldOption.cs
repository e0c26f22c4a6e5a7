using System.Runtime.Serialization;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    /// <summary>
    /// Represents options of the field option.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter), FieldOption.Unknown)]
    public enum FieldOption
    {
        /// <summary>
        /// Unknown field option.
        /// </summary>
        Unknown,

        /// <summary>
        /// The value of field is required to be supplied before entry.
        /// </summary>
        [EnumMember(Value = "REQUIRED")]
        Required,

        /// <summary>
        /// The value of field can be supplied before entry.
        /// </summary>
        [EnumMember(Value = "OPTIONAL")]
        Optional,

        /// <summary>
        /// The value of field is set by the server without any input from user.
        /// </summary>
        [EnumMember(Value = "SYSTEM")]
        System,

        /// <summary>
        /// The value of field for display only, not allowed to supply value.
        /// </summary>
        [EnumMember(Value = "DISPLAY")]
        DisplayOnly
    }
}
