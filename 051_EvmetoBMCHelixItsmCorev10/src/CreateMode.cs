using System.Runtime.Serialization;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    /// <summary>
    /// Represents options of the create mode.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter), CreateMode.Open)]
    public enum CreateMode
    {
        /// <summary>
        /// The field can be populated at the create.
        /// </summary>
        [EnumMember(Value = "OPEN_AT_CREATE")]
        Open,

        /// <summary>
        /// The field cannot be populated at the create.
        /// </summary>
        [EnumMember(Value = "PROTECTED_AT_CREATE")]
        Protected
    }
}
