/*
 * Fluent builder wrapping one info request, which is returned by an implicit conversion that
 * throws on a null builder.
 */
using EnsureThat;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsInfoRequestBuilder : IConversationsInfoRequestBuilder
    {
        private readonly ConversationsInfoRequest _request = new ConversationsInfoRequest();

        /// <summary>
        /// Throws for a null or empty channel before assigning, so the earlier value is kept in
        /// that case.
        /// </summary>
        public IConversationsInfoRequestBuilder Channel(string value)
        {
            _request.Channel = Ensure.String.IsNotNullOrEmpty(value, nameof(value));
            return this;
        }

        /// <summary>
        /// Flags default to true when called with no argument, so a bare call switches them on.
        /// </summary>
        public IConversationsInfoRequestBuilder IncludeLocale(bool value = true)
        {
            _request.IncludeLocale = value;
            return this;
        }

        public IConversationsInfoRequestBuilder IncludeNumMembers(bool value = true)
        {
            _request.IncludeNumMembers = value;
            return this;
        }

        public static implicit operator ConversationsInfoRequest(ConversationsInfoRequestBuilder builder) => Ensure.Any.IsNotNull(builder)._request;
    }
}
