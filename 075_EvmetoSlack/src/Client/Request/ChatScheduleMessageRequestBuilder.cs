/*
 * Fluent builder for ChatScheduleMessageRequest. Channel and Text reject null or empty strings,
 * PostAt turns a DateTimeOffset into Unix seconds, and the other setters store their argument as
 * given. No setter touches the unfurl or link flags, so those keep the request's defaults.
 */
using System;
using EnsureThat;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ChatScheduleMessageRequestBuilder : IChatScheduleMessageRequestBuilder
    {
        private readonly ChatScheduleMessageRequest _request = new ChatScheduleMessageRequest();

        public IChatScheduleMessageRequestBuilder Channel(string value)
        {
            _request.Channel = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        public IChatScheduleMessageRequestBuilder PostAt(DateTimeOffset dateTime)
        {
            // Converts through UTC, so the offset does not change the result, and the fraction is
            // dropped: an instant 90.5 seconds after the Unix epoch becomes 90.
            _request.PostAt = dateTime.ToUnixTimeSeconds();
            return this;
        }

        /// <summary>
        /// Called with no argument it sends true; calling it with false sends an explicit false
        /// rather than omitting the field.
        /// </summary>
        public IChatScheduleMessageRequestBuilder ReplyBroadcast(bool value = true)
        {
            _request.ReplyBroadcast = value;
            return this;
        }

        public IChatScheduleMessageRequestBuilder Text(string value)
        {
            _request.Text = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        public IChatScheduleMessageRequestBuilder Thread(string value)
        {
            _request.ThreadTs = value;
            return this;
        }

        public static implicit operator ChatScheduleMessageRequest(ChatScheduleMessageRequestBuilder builder)
        {
            Ensure.Any.IsNotNull(builder);

            return builder._request;
        }
    }
}
