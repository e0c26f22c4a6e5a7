namespace Evmeto.Slack.Client.Request
{
    /// <summary>
    /// Sets the fields of a chat.postMessage request.
    /// </summary>
    internal interface IChatPostMessageRequestBuilder
    {
        IChatPostMessageRequestBuilder Channel(string value);

        IChatPostMessageRequestBuilder Emoji(string value);

        IChatPostMessageRequestBuilder Icon(string value);

        /// <summary>
        /// The bool setters default to true, so LinkNames() with no argument turns the option on;
        /// pass false to turn it off.
        /// </summary>
        IChatPostMessageRequestBuilder LinkNames(bool value = true);

        IChatPostMessageRequestBuilder Text(string value);

        IChatPostMessageRequestBuilder Thread(string value);

        IChatPostMessageRequestBuilder UnfurlLinks(bool value = true);

        IChatPostMessageRequestBuilder UnfurlMedia(bool value = true);
    }
}
