/*
 * Fluent builder over a list request that it creates in its constructor and returns from the
 * implicit conversion, so callers chain options and then assign the builder to a
 * ConversationsListRequest.
 */
using EnsureThat;
using System.Collections.Generic;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsListRequestBuilder : IConversationsListRequestBuilder
    {
        private readonly ConversationsListRequest _request;

        public ConversationsListRequestBuilder()
        {
            _request = new ConversationsListRequest();
        }

        public IConversationsListRequestBuilder Cursor(string value)
        {
            // Unlike Team, an empty cursor throws instead of being cleared.
            _request.Cursor = Ensure.String.IsNotNullOrEmpty(value, nameof(value));
            return this;
        }

        public IConversationsListRequestBuilder ExcludeArchived(bool value = true)
        {
            _request.ExcludeArchived = value;
            return this;
        }

        public IConversationsListRequestBuilder Limit(int value)
        {
            _request.Limit = value;
            return this;
        }

        public IConversationsListRequestBuilder Team(string value)
        {
            _request.TeamId = value ?? string.Empty;
            return this;
        }

        public IConversationsListRequestBuilder Types(IEnumerable<string> values)
        {
            // Null falls back to public channels only. A list such as {"public_channel",
            // "private_channel"} joins to "public_channel,private_channel", and an empty list
            // yields an empty string, which the request then omits.
            var types = values ?? new[] { "public_channel" };
            _request.Types = string.Join(",", types);
            return this;
        }

        public static implicit operator ConversationsListRequest(ConversationsListRequestBuilder builder)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));
            return builder._request;
        }
    }
}
