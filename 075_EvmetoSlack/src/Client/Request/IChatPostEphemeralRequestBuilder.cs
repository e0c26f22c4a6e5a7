namespace Evmeto.Slack.Client.Request
{
    /// <summary>
    /// Sets the fields of a chat.postEphemeral request.
    /// </summary>
    internal interface IChatPostEphemeralRequestBuilder
    {
        /// <summary>
        /// Every setter returns the builder, so calls can chain inside the callback.
        /// </summary>
        IChatPostEphemeralRequestBuilder Channel(string value);

        IChatPostEphemeralRequestBuilder Emoji(string value);

        IChatPostEphemeralRequestBuilder Icon(string value);

        IChatPostEphemeralRequestBuilder UserId(string value);

        IChatPostEphemeralRequestBuilder Text(string value);

        IChatPostEphemeralRequestBuilder Thread(string value);
    }
}
