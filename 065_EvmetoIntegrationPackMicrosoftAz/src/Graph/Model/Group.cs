/*
 * Maps a Graph group and derives a single kind from its groupTypes tags and its mail and security
 * flags. The string constants name both the derived kinds and the tags read from groupTypes, and
 * the GroupTypes enum repeats those names.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    public class Group
    {
        public const string Security = "Security";
        public const string MailEnabledSecurity = "MailEnabledSecurity";
        public const string Microsoft365 = "Microsoft365";
        public const string DistributionList = "DistributionList";

        /// <summary>
        /// These two are tag values found in groupTypes rather than kinds returned by GetGroupType,
        /// which checks only Unified.
        /// </summary>
        public const string Unified = "Unified";
        public const string DynamicMembership = "DynamicMembership";

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("groupTypes")]
        public IEnumerable<string> GroupTypes { get; set; }

        [JsonIgnore]
        public string GroupType => GetGroupType();
        
        [JsonProperty("mail")]
        public string Mail { get; set; }

        [JsonProperty("mailEnabled")]
        public bool? MailEnabled { get; set; }

        [JsonProperty("securityEnabled")]
        public bool? SecurityEnabled { get; set; }

        public string GetGroupType()
        {
            // Unified wins over both flags and is matched case-sensitively; GroupTypes must not be
            // null here, since Contains throws on a null source.
            if (GroupTypes.Contains(Unified, System.StringComparer.Ordinal))
                return Microsoft365;

            // Otherwise the flags decide: both true gives MailEnabledSecurity, security only gives
            // Security, mail only gives DistributionList, and neither, or null flags, gives null.
            if (SecurityEnabled == true)
            {
                if (MailEnabled == true)
                    return MailEnabledSecurity;

                return Security;
            }

            if (MailEnabled == true)
                return DistributionList;

            return null;
        }
    }

    /// <summary>
    /// The group kinds of GetGroupType and the groupTypes tags; each name is the text of the
    /// Group constant of the same name.
    /// </summary>
    public enum GroupTypes
    {
        Security,
        MailEnabledSecurity,
        Microsoft365,
        DistributionList,
        Unified,
        DynamicMembership
    }
}
