/*
 * Fluent builder for a ConversationsCloseRequest that only sets the channel and rejects null or
 * empty values. After checking that the builder is not null, the implicit conversion returns the
 * builder's own request instance.
 */
using EnsureThat;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsCloseRequestBuilder : IConversationsCloseRequestBuilder
    {
        private readonly ConversationsCloseRequest _request = new ConversationsCloseRequest();

        public IConversationsCloseRequestBuilder Channel(string value)
        {
            _request.Channel = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        public static implicit operator ConversationsCloseRequest(ConversationsCloseRequestBuilder builder)
        {
            Ensure.Any.IsNotNull(builder, null);

            return builder._request;
        }
    }
}
