/*
 * Fluent builder for ChatPostEphemeralRequest. Channel, UserId and Text throw on null or empty
 * values, while Emoji, Icon and Thread accept anything, so passing null to those keeps the field
 * out of the JSON. Each setter returns the same builder, and the implicit conversion hands out the
 * request the builder has been filling.
 */
using EnsureThat;
using Evmeto.Slack.Helpers;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ChatPostEphemeralRequestBuilder : IChatPostEphemeralRequestBuilder
    {
        private readonly ModelMapper _mapper = new ModelMapper();
        private readonly ChatPostEphemeralRequest _request = new ChatPostEphemeralRequest();

        public IChatPostEphemeralRequestBuilder Channel(string value)
        {
            _request.Channel = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        /// <summary>
        /// No validation here: an empty string is still sent, and only null drops the field.
        /// </summary>
        public IChatPostEphemeralRequestBuilder Emoji(string value)
        {
            _request.IconEmoji = value;
            return this;
        }

        public IChatPostEphemeralRequestBuilder Icon(string value)
        {
            _request.IconUrl = value;
            return this;
        }

        public IChatPostEphemeralRequestBuilder UserId(string value)
        {
            _request.UserId = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        public IChatPostEphemeralRequestBuilder Text(string value)
        {
            _request.Text = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        public IChatPostEphemeralRequestBuilder Thread(string value)
        {
            _request.ThreadTs = value;
            return this;
        }

        /// <summary>
        /// Checks only that the builder itself is non-null; it does not confirm that Channel,
        /// UserId or Text were set, so they may still be null.
        /// </summary>
        public static implicit operator ChatPostEphemeralRequest(ChatPostEphemeralRequestBuilder builder)
        {
            Ensure.Any.IsNotNull(builder);

            return builder._request;
        }
    }
}
