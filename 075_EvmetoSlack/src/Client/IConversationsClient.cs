using System;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client
{
    /// <summary>
    /// The conversations.* methods of the Web API.
    /// </summary>
    internal interface IConversationsClient
    {
        /// <summary>
        /// Archive and Close take only a channel id. The other methods take a callback that fills a
        /// request builder.
        /// </summary>
        ConversationsArchiveResponse Archive(string channelId);

        ConversationsCloseResponse Close(string channelId);

        ConversationsCreateResponse Create(Action<IConversationsCreateRequestBuilder> action);

        ConversationsHistoryResponse History(Action<IConversationsHistoryRequestBuilder> action);

        ConversationsInfoResponse Info(Action<IConversationsInfoRequestBuilder> action);

        ConversationsListResponse List(Action<IConversationsListRequestBuilder> action);

        ConversationsOpenResponse Open(Action<IConversationsOpenRequestBuilder> action);

        ConversationsRepliesResponse Replies(Action<IConversationsRepliesRequestBuilder> action);
    }
}
