/*
 * Fluent builder that sets channel, cursor and thread on one replies request, rejecting null or
 * empty values, and returns it through an implicit conversion.
 */
using EnsureThat;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsRepliesRequestBuilder : IConversationsRepliesRequestBuilder
    {
        private readonly ConversationsRepliesRequest _request = new ConversationsRepliesRequest();

        /// <summary>
        /// These setters return the concrete builder type rather than the interface, so a chain's
        /// result can still use the conversion to ConversationsRepliesRequest.
        /// </summary>
        public ConversationsRepliesRequestBuilder Channel(string value)
        {
            _request.Channel = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        public ConversationsRepliesRequestBuilder Cursor(string value)
        {
            _request.Cursor = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        public ConversationsRepliesRequestBuilder Thread(string value)
        {
            _request.Thread = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        public static implicit operator ConversationsRepliesRequest(ConversationsRepliesRequestBuilder builder) => Ensure.Any.IsNotNull(builder)._request;
    }
}
