using System;
using EnsureThat;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Represents a form validation message.
    /// </summary>
    public sealed class ErrorMessage
    {
        #region Public Properties

        /// <summary>
        /// Gets/sets the error message type returned from BMC Remedy.
        /// </summary>
        /// <value>
        /// The message type.
        /// </value>
        [JsonProperty("messageType")]
        public string MessageType { get; set; }

        /// <summary>
        /// Gets/sets the error message text returned from BMC Remedy.
        /// </summary>
        /// <value>
        /// The message text.
        /// </value>
        [JsonProperty("messageText")]
        public string MessageText { get; set; }

        /// <summary>
        /// Gets/sets the appended error text returned from BMC Remedy.
        /// </summary>
        [JsonProperty("messageAppendedText")]
        public string MessageAppendedText { get; set; }

        #endregion

        #region OO methods

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // A null MessageText stays null and shows as nothing. Otherwise a trailing period is
            // ensured, so "Bad input" becomes "Bad input.".
            var messageText = MessageText?.TrimEnd().EnsureEndsWith(".");

            if (string.IsNullOrWhiteSpace(MessageAppendedText))
            {
                // A null type becomes "Error", as in "Error: Bad input.".
                return $"{MessageType ?? "Error"}: {messageText}";
            }

            // The appended text is added after a space, with its own period ensured.
            var appendedText = MessageAppendedText.TrimEnd().EnsureEndsWith(".");
            return $"{MessageType ?? "Error"}: {messageText} {appendedText}";
        }

        #endregion
    }
}
