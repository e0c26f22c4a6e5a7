using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    /// <summary>
    /// Represents options of the char menu type.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter), CharMenuType.None)]
    public enum CharMenuType
    {
        /// <summary>
        /// None.
        /// </summary>
        None,

        /// <summary>
        /// List menu.
        /// </summary>
        List,

        /// <summary>
        /// Query menu.
        /// </summary>
        Query,

        /// <summary>
        /// File based menu.
        /// </summary>
        File,

        /// <summary>
        /// Sql based menu.
        /// </summary>
        Sql,

        /// <summary>
        /// Server side menu.
        /// </summary>
        ServerSide,

        /// <summary>
        /// Data dictionary menu.
        /// </summary>
        DataDictionary
    }
}
