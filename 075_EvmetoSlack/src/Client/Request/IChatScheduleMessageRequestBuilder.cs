using System;

namespace Evmeto.Slack.Client.Request
{
    /// <summary>
    /// Sets the fields of a chat.scheduleMessage request.
    /// </summary>
    internal interface IChatScheduleMessageRequestBuilder
    {
        IChatScheduleMessageRequestBuilder Channel(string value);

        /// <summary>
        /// A DateTimeOffset carries its own offset, so the moment does not depend on the local time
        /// zone.
        /// </summary>
        IChatScheduleMessageRequestBuilder PostAt(DateTimeOffset dateTime);

        IChatScheduleMessageRequestBuilder ReplyBroadcast(bool value = true);

        IChatScheduleMessageRequestBuilder Text(string value);

        IChatScheduleMessageRequestBuilder Thread(string value);
    }
}
