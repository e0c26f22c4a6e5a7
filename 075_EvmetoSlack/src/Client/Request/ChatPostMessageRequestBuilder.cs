/*
 * Fills one ChatPostMessageRequest through chained calls, each setting one property and returning
 * the same builder, and hands that request out through an implicit conversion. Only Channel is
 * validated; every other setter stores its value as given, including null.
 */
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ChatPostMessageRequestBuilder : IChatPostMessageRequestBuilder
    {
        /// <summary>
        /// Created once per builder and never replaced, so every call changes the same instance.
        /// </summary>
        private readonly ChatPostMessageRequest _request;

        public ChatPostMessageRequestBuilder()
        {
            _request = new ChatPostMessageRequest();
        }

        public IChatPostMessageRequestBuilder Channel(string value)
        {
            _request.Channel = Ensure.String.IsNotNullOrEmpty(value, nameof(value));
            return this;
        }

        public IChatPostMessageRequestBuilder Emoji(string value)
        {
            _request.IconEmoji = value;
            return this;
        }

        public IChatPostMessageRequestBuilder Icon(string value)
        {
            _request.IconUrl = value;
            return this;
        }

        public IChatPostMessageRequestBuilder LinkNames(bool value = true)
        {
            _request.LinkNames = value;
            return this;
        }

        public static implicit operator ChatPostMessageRequest(ChatPostMessageRequestBuilder builder)
        {
            // Returns the builder's own request rather than a copy, so builder calls made after
            // the conversion still change the converted object; a null builder throws.
            return Ensure.Any.IsNotNull(builder, nameof(builder))._request;
        }

        public IChatPostMessageRequestBuilder Text(string value)
        {
            _request.Text = value;
            return this;
        }

        public IChatPostMessageRequestBuilder Thread(string value)
        {
            _request.ThreadTs = value;
            return this;
        }

        public IChatPostMessageRequestBuilder UnfurlLinks(bool value = true)
        {
            _request.UnfurlLinks = value;
            return this;
        }

        public IChatPostMessageRequestBuilder UnfurlMedia(bool value = true)
        {
            _request.UnfurlMedia = value;
            return this;
        }
    }
}
