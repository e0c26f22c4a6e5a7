using System;

using EnsureThat;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents a bot on a Slack workspace.
    /// </summary>
    public sealed class BotProfile
    {
        #region Properties

        /// <summary>
        ///     Gets the unique ID of the app which owns this bot user.
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        ///     Gets the unique ID of the bot.
        /// </summary>
        public string BotId { get; set; }

        /// <summary>
        ///     Gets an image URI of 36 x 36 resolution.
        /// </summary>
        public string Image36 { get; set; }

        /// <summary>
        ///     Gets an image URI of 48 x 48 resolution.
        /// </summary>
        public string Image48 { get; set; }

        /// <summary>
        ///     Gets an image URI of 72 x 72 resolution.
        /// </summary>
        public string Image72 { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the bot user has been deleted.
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        ///     Gets the name of the bot.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets the unique ID of the workspace that this bot belongs to.
        /// </summary>
        public string TeamId { get; set; }

        /// <summary>
        ///     Gets the date and time the bot configuration was last updated.
        /// </summary>
        public DateTimeOffset Updated { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        ///     Gets a string that represents the bot name.
        /// </summary>
        /// <returns>The user name.</returns>
        public override string ToString()
        {
            // May return null, because Name is never validated or defaulted.
            return Name;
        }

        #endregion Methods
    }
}
