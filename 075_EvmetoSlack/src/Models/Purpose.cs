using System;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents a conversation's purpose.
    /// </summary>
    public sealed class Purpose
    {
        #region Properties

        /// <summary>
        ///     Gets the text value of the conversation's purpose.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user who created the purpose for the conversation.
        /// </summary>
        public string Creator { get; set; }

        /// <summary>
        ///     Gets the date and time that the purpose for the conversation was last set.
        /// </summary>
        public DateTimeOffset LastSet { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        ///     Gets a string that represents the purpose.
        /// </summary>
        /// <returns>The purpose.</returns>
        public override string ToString()
        {
            // Returns null when no purpose text is set.
            return Value;
        }
        #endregion Methods
    }
}
