using System;

using EnsureThat;

using Evmeto.Slack.Client.Data;

using Newtonsoft.Json;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents a message sent in a channel.
    /// </summary>
    public sealed class Message
    {
        #region Properties

        /// <summary>
        ///     Gets the unique ID of the bot.
        /// </summary>
        [JsonProperty("bot_id")]
        public string BotId { get; set; }

        /// <summary>
        ///     Gets the name and additional details of the bot
        /// </summary>
        public BotProfile BotProfile { get; set; }

        /// <summary>
        ///     Gets the date and time that the messages was created in the channel;
        /// </summary>
        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the message was hidden, as part of rolled up display of a channel's history.
        /// </summary>
        public bool IsIntro { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the message is currently starred by the authed user.
        /// </summary>
        public bool IsStarred { get; set; }

        /// <summary>
        ///     Gets additional details for a particular message.
        /// </summary>
        public string MessageSubtype { get; set; }

        /// <summary>
        ///     Gets the type of the message. For example: 'message'.  See also <see cref="MessageType"/>.
        /// </summary>
        public string MessageType { get; set; }

        /// <summary>
        ///     Gets the unique ID of the team.
        /// </summary>
        public string TeamId { get; set; }

        /// <summary>
        ///     Gets the message text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        ///     Gets the thread identifier.
        /// </summary>
        public string Thread { get; set; }

        /// <summary>
        ///     Gets the unique timestamp of the message. This also serves as the message's ID.
        /// </summary>
        public string Timestamp { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user who created the message. The value will be ID, not username or email address.
        /// </summary>
        public string UserId { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        ///     Gets a string that represents the message.
        /// </summary>
        /// <returns>The message.</returns>
        public override string ToString()
        {
            // Null Text or Timestamp become empty strings in the concatenation, so this never
            // returns null. For example, "hi" with "1600000000.000100" gives "hi
            // (1600000000.000100)".
            return Text + " (" + Timestamp + ")";
        }
        #endregion Methods
    }
}
