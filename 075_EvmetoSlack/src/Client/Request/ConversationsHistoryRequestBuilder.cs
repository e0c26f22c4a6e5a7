/*
 * Fluent builder that fills one private history request and hands it out through an implicit
 * conversion, so callers chain setters and then assign the builder to a
 * ConversationsHistoryRequest. After and Oldest write the same field, as do Before and Latest, so
 * whichever is called last wins. Clearing a bound with null stores an empty string, which the
 * request then omits.
 */
using EnsureThat;
using Evmeto.Slack.Helpers;
using System;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsHistoryRequestBuilder : IConversationsHistoryRequestBuilder
    {
        private readonly ConversationsHistoryRequest _request = new ConversationsHistoryRequest();

        public IConversationsHistoryRequestBuilder After(DateTimeOffset? value)
        {
            // A null offset clears the lower bound rather than throwing.
            _request.Oldest = value?.ToSlackTimestamp() ?? string.Empty;
            return this;
        }

        public IConversationsHistoryRequestBuilder Before(DateTimeOffset? value)
        {
            _request.Latest = value?.ToSlackTimestamp() ?? string.Empty;
            return this;
        }

        public IConversationsHistoryRequestBuilder Cursor(string value)
        {
            _request.Cursor = value;
            return this;
        }

        /// <summary>
        /// Calling this with no argument sets inclusive to true.
        /// </summary>
        public IConversationsHistoryRequestBuilder Inclusive(bool value = true)
        {
            _request.Inclusive = value;
            return this;
        }

        public IConversationsHistoryRequestBuilder Latest(string value)
        {
            _request.Latest = value ?? string.Empty;
            return this;
        }

        public IConversationsHistoryRequestBuilder Limit(int value)
        {
            _request.Limit = value;
            return this;
        }

        public IConversationsHistoryRequestBuilder Oldest(string value)
        {
            _request.Oldest = value ?? string.Empty;
            return this;
        }

        /// <summary>
        /// The conversion returns the builder's own instance, not a new one, so later setter calls
        /// still change a request already taken.
        /// </summary>
        public static implicit operator ConversationsHistoryRequest(ConversationsHistoryRequestBuilder builder) => Ensure.Any.IsNotNull(builder, nameof(builder))._request;

        public IConversationsHistoryRequestBuilder Channel(string value)
        {
            _request.Channel = Ensure.String.IsNotNullOrEmpty(value, nameof(value));
            return this;
        }
    }
}
