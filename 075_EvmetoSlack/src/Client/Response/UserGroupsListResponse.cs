/*
 * Reply carrying a usergroups list. The list is created on first read, so callers never see null
 * even when the field is missing.
 */
using System.Collections.Generic;
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class UserGroupsListResponse : SlackResponse
    {
        private List<UserGroupDto> _userGroups;

        [JsonProperty("usergroups")]
        public List<UserGroupDto> UserGroups { get => _userGroups ?? (_userGroups = new List<UserGroupDto>()); set => _userGroups = value; }
    }
}
