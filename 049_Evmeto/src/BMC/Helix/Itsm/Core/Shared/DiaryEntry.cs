using System;
using EnsureThat;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    ///Represents an entry in a diary form field.
    /// </summary>
    public class DiaryEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiaryEntry"/> class
        /// using the specified name and content.
        /// </summary>
        /// <param name="userName">
        /// The user name.
        /// </param>
        /// <param name="timeStamp">
        /// The timestamp for the entry, in UTC.
        /// </param>
        /// <param name="text">
        /// The text.
        /// </param>
        [JsonConstructor]
        public DiaryEntry([JsonProperty("user")] string userName, DateTimeOffset timeStamp, string text)
        {
            // A null user or text is replaced with an empty string, so ToString and consumers
            // never see null for these.
            User = userName ?? string.Empty;
            TimeStamp = timeStamp;
            Text = text ?? string.Empty;
        }

        /// <summary>
        /// Gets/sets the user who created the diary entry.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        [JsonProperty("user")]
        public string User { get; }

        /// <summary>
        /// Gets/sets the timestamp for the diary entry, in UTC.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        [JsonProperty("timestamp")]
        public DateTimeOffset TimeStamp { get; }

        /// <summary>
        /// Gets the text for the diary entry.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        [JsonProperty("text", NullValueHandling = NullValueHandling.Ignore)]
        public string Text { get; }
        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns only the text, with no user or timestamp.
            return Text;
        }
    }
}
