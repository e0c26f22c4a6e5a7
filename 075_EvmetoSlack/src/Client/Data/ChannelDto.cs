using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Data
{
    /// <summary>
    /// A conversation (channel, group, direct message) as the Web API returns it.
    /// </summary>
    public sealed class ChannelDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// This is Unix time in seconds, held as a long.
        /// </summary>
        [JsonProperty("created")]
        public long Created { get; set; }

        [JsonProperty("creator")]
        public string Creator { get; set; }

        /// <summary>
        /// Absent flags read as false, so false cannot tell "not sent" from "not set". Each
        /// conversation kind sends only some of these flags.
        /// </summary>
        [JsonProperty("is_archived")]
        public bool IsArchived { get; set; }

        [JsonProperty("is_channel")]
        public bool IsChannel { get; set; }

        [JsonProperty("is_ext_shared")]
        public bool IsExtShared { get; set; }

        [JsonProperty("is_general")]
        public bool IsGeneral { get; set; }

        [JsonProperty("is_group")]
        public bool IsGroup { get; set; }

        [JsonProperty("is_im")]
        public bool IsIm { get; set; }

        [JsonProperty("is_member")]
        public bool IsMember { get; set; }

        [JsonProperty("is_mpim")]
        public bool IsMpim { get; set; }

        [JsonProperty("is_org_shared")]
        public bool IsOrgShared { get; set; }

        [JsonProperty("is_pending_ext_shared")]
        public bool IsPendingExtShared { get; set; }

        [JsonProperty("is_private")]
        public bool IsPrivate { get; set; }

        [JsonProperty("is_shared")]
        public bool IsShared { get; set; }

        /// <summary>
        /// The normalized name comes from "name_normalized" and can differ from Name.
        /// </summary>
        [JsonProperty("name_normalized")]
        public string NormalizedName { get; set; }

        [JsonProperty("purpose")]
        public PurposeDto Purpose { get; set; }

        [JsonProperty("topic")]
        public TopicDto Topic { get; set; }

        /// <summary>
        /// An absent value reads as 0.
        /// </summary>
        [JsonProperty("unlinked")]
        public int Unlinked { get; set; }

        [JsonProperty("user")]
        public string User { get; set; }

        /// <summary>
        /// These lists are null rather than empty when the field is absent.
        /// </summary>
        [JsonProperty("shared_team_ids")]
        public List<string> SharedTeamIds { get; set; }

        [JsonProperty("pending_shared")]
        public List<string> PendingShared { get; set; }

        [JsonProperty("pending_connected_team_ids")]
        public List<string> PendingConnectedTeamIds { get; set; }
    }
}
