namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents the response from the Slack API when setting a message.
    /// </summary>
    public sealed class SetMessageResponse
    {
        #region Properties

        /// <summary>
        ///     Gets the unique ID of the channel the message was set in.
        /// </summary>
        public string Channel { get; set; }

        /// <summary>
        ///     Gets the timestamp of the message.
        /// </summary>
        public string Timestamp { get; set; }

        /// <summary>
        ///     Gets the text of the message.
        /// </summary>
        public string Text { get; set; }
        #endregion Properties
    }
}
