namespace Evmeto.Slack.Client.Request
{
    /// <summary>
    /// Sets the fields of a chat.delete request.
    /// </summary>
    internal interface IChatDeleteRequestBuilder
    {
        IChatDeleteRequestBuilder Channel(string value);

        IChatDeleteRequestBuilder Timestamp(string value);
    }
}
