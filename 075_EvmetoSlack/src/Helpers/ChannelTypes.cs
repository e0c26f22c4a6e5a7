namespace Evmeto.Slack.Helpers
{
    /// <summary>
    /// Conversation types which can be retrieved from the Slack API.
    /// https://api.slack.com/methods/conversations.list
    /// </summary>
    public static class ChannelTypes
    {
        /// <summary>
        /// Values match the conversation type names the Slack API accepts in its comma-separated
        /// types filter, so they must not be renamed.
        /// </summary>
        public const string Public = "public_channel";
        public const string Private = "private_channel";
        public const string Direct = "im";
        public const string Multiparty = "mpim";
    }
}
