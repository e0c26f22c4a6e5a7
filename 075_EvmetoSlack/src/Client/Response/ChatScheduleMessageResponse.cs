/*
 * Reply shape for scheduling a message. It adds channel, the scheduled message id, the post_at
 * seconds value and the message itself as a MessageDto to the common fields.
 */
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class ChatScheduleMessageResponse : SlackResponse
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("scheduled_message_id")]
        public string ScheduledMessageId { get; set; }

        [JsonProperty("post_at")]
        public int PostAt { get; set; }

        [JsonProperty("message")]
        public MessageDto Message { get; set; }
    }
}
