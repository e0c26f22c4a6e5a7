using System;

using EnsureThat;

using Evmeto.Slack.Client.Data;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents a conversation topic.
    /// </summary>
    public sealed class Topic
    {
        #region Constructors

        /// <summary>
        /// The DTO's LastSet is taken as Unix seconds. FromUnixTimeSeconds throws
        /// ArgumentOutOfRangeException for values outside the years 0001 to 9999.
        /// </summary>
        internal Topic(TopicDto dto)
        {
            Ensure.Any.IsNotNull(dto, nameof(dto));

            Value = dto.Value;
            Creator = dto.Creator;
            // A LastSet of 0 becomes 1970-01-01T00:00:00Z, not an unset marker.
            LastSet = DateTimeOffset.FromUnixTimeSeconds(dto.LastSet);
        }

        /// <summary>
        /// Intentionally empty as needed by the serializer.
        /// </summary>
        public Topic()
        {
            
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Gets the text value of the conversation's purpose.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user who created the topic in the conversation.
        /// </summary>
        public string Creator { get; set; }

        /// <summary>
        ///     Gets the date the topic for the conversation was last set.
        /// </summary>
        public DateTimeOffset LastSet { get; set; }
        #endregion Properties
    }
}
