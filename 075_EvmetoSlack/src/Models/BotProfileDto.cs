using Newtonsoft.Json;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents a bot on a Slack workspace.
    /// </summary>
    public sealed class BotProfileDto
    {
        #region Properties

        /// <summary>
        ///     Gets the unique ID of the app which owns this bot user.
        /// </summary>
        [JsonProperty("app_id")]
        public string AppId { get; set; }

        /// <summary>
        ///     Gets the unique ID of the bot.
        /// </summary>
        [JsonProperty("id")]
        public string BotId { get; set; }

        /// <summary>
        ///     Gets the avatar icons for the bot.
        /// </summary>
        [JsonProperty("icons")]
        public Evmeto.Slack.Client.Data.IconsDto IconsDto { get; set; }


        /// <summary>
        ///     Gets the value indicating whether the bot user has been deleted.
        /// </summary>
        [JsonProperty("deleted")]
        public bool IsDeleted { get; set; }

        /// <summary>
        ///     Gets the name of the bot.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        ///     Gets the unique ID of the workspace that this bot belongs to.
        /// </summary>
        [JsonProperty("team_id")]
        public string TeamId { get; set; }

        /// <summary>
        ///     Gets the Unix timestamp of when the bot configuration was last updated.
        /// </summary>
        [JsonProperty("updated")]
        public long Updated { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        ///     Gets a string that represents the bot name.
        /// </summary>
        /// <returns>The user name.</returns>
        public override string ToString()
        {
            // May return null when the JSON has no "name" field.
            return Name;
        }

        #endregion Methods
    }
}
