/*
 * Page of workspace members with a cache_ts value. Members is created on first read, so it is
 * never null.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    public sealed class UsersListResponse : SlackListResponse
    {
        private List<UserDto> _members;

        [JsonProperty("cache_ts")]
        public string CacheTs { get; set; }

        [JsonProperty("members")]
        public List<UserDto> Members { get => _members ?? (_members = new List<UserDto>()); set => _members = value; }

        /// <summary>
        /// Derived, not deserialized: it is true only when response_metadata exists and its
        /// NextCursor is non-empty.
        /// </summary>
        public bool HasMore => ResponseMetadata?.NextCursor.IsNotNullOrEmpty() ?? false;
    }
}
