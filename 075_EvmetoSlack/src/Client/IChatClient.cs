using System;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client
{
    /// <summary>
    /// The chat.* methods of the Web API.
    /// </summary>
    internal interface IChatClient
    {
        ChatDeleteResponse Delete(Action<IChatDeleteRequestBuilder> request);

        ChatPostEphemeralResponse PostEphemeral(Action<IChatPostEphemeralRequestBuilder> request);

        /// <summary>
        /// Unlike Delete, PostEphemeral and ScheduleMessage, this takes a built request object
        /// rather than a callback that fills a builder.
        /// </summary>
        ChatPostMessageResponse PostMessage(ChatPostMessageRequest request);

        ChatScheduleMessageResponse ScheduleMessage(Action<IChatScheduleMessageRequestBuilder> request);

        ChatUpdateResponse Update(ChatUpdateRequest request);
    }
}
