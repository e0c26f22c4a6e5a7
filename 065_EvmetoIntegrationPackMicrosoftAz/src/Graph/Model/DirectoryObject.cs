using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    /// <summary>
    /// A group member, which may be a user, a group or another object type, with the shared fields.
    /// </summary>
    public class DirectoryObject
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("assignedLicenses")]
        public IEnumerable<AssignedLicense> AssignedLicenses { get; set; }

        [JsonIgnore]
        public IEnumerable<string> AssignedLicenseSkuIds => AssignedLicenses?.Select(l => l.SkuId.ToString());

        [JsonIgnore]
        public bool IsLicensed => AssignedLicenseSkuIds?.Any() ?? false;

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("mail")]
        public string Mail { get; set; }

        /// <summary>
        /// The @odata.type property, used by AAD to describe the object type.
        /// For example: microsoft.graph.group or microsoft.graph.user
        /// </summary>
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }

        /// <summary>
        /// Simplifies the OData type to Group or User, or otherwise to the last segment of the type name.
        /// </summary>
        [JsonIgnore]
        public string GroupMemberType
        {
            get
            {
                // Checks the suffix without regard to case, so both microsoft.graph.group and
                // ...Group map to Group.
                if (OdataType?.EndsWith("group", System.StringComparison.OrdinalIgnoreCase) ?? false)
                    return "Group";
                if (OdataType?.EndsWith("user", System.StringComparison.OrdinalIgnoreCase) ?? false)
                    return "User";
                if (string.IsNullOrEmpty(OdataType))
                    return null;

                // With no dot, lastDot is -1 and the whole string is returned; a trailing dot
                // gives null.
                var lastDot = OdataType.LastIndexOf(".", System.StringComparison.Ordinal);
                if (OdataType.Length <= lastDot + 1)
                    return null;

                return OdataType.Substring(lastDot + 1);
            }
        }
    }
}
