/*
 * Page of channels whose Channels list is created on first read, so it is never null.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal class ConversationsListResponse : SlackListResponse
    {
        private List<ChannelDto> _channels;

        [JsonProperty("channels")]
        public List<ChannelDto> Channels { get => _channels ?? (_channels = new List<ChannelDto>()); set => _channels = value; }

        /// <summary>
        /// Computed, not read from JSON. It is false when response_metadata is absent or its
        /// NextCursor is null or empty.
        /// </summary>
        public bool HasMore => ResponseMetadata?.NextCursor.IsNotNullOrEmpty() ?? false;
    }
}
