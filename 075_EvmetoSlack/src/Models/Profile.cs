using System;
using System.Collections.Generic;

using Evmeto.Slack.Client;

using Newtonsoft.Json;
namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Profile object representing a teammate's status, avatar and email.
    /// </summary>
    public sealed class Profile
    {
        #region Fields

        /// <summary>
        /// Stays null until the Fields getter first runs.
        /// </summary>
        private IDictionary<string, Field> _fields;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Indicates whether to always keep the user's status not considered active.
        /// This impacts when in rolling snooze mode, a user's machine needs to report idle 
        /// for a dynamic period of time before Slack changes the user's status to away.
        /// This is useful in case a user doesn't want to explain why they are not active at the moment.
        /// </summary>
        public bool IsAlwaysActive { get; set; }

        /// <summary>
        ///     Gets the unique hash of the profile picture.
        /// </summary>
        public string AvatarHash { get; set; }

        /// <summary>
        ///     Gets the display name of the user.
        /// </summary>
        public string DisplayNameNormalized { get; set; }

        /// <summary>
        ///     Gets the first name of the user.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        ///     Gets the URI for a 192-pixel square user profile image.
        /// </summary>
        public string Image192 { get; set; }

        /// <summary>
        ///     Gets the URI for a 24-pixel square user profile image.
        /// </summary>
        public string Image24 { get; set; }

        /// <summary>
        ///     Gets the URI for a 32-pixel square user profile image.
        /// </summary>
        public string Image32 { get; set; }

        /// <summary>
        ///     Gets the URI for a 48-pixel square user profile image.
        /// </summary>
        public string Image48 { get; set; }

        /// <summary>
        ///     Gets the URI for a 512-pixel square user profile image.
        /// </summary>
        public string Image512 { get; set; }

        /// <summary>
        ///     Gets the URI for a 72-pixel square user profile image.
        /// </summary>
        public string Image72 { get; set; }

        /// <summary>
        ///     Gets the last name of the user.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        ///     Gets the telephone number of the user.
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        ///     Gets the real name of the user.
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        ///     Gets the normalized name of the user.
        /// </summary>
        public string RealNameNormalized { get; set; }

        /// <summary>
        ///     Gets the Skype name of the user.
        /// </summary>
        public string Skype { get; set; }

        /// <summary>
        ///     Gets the status emoji to display with the user.
        /// </summary>
        public string StatusEmoji { get; set; }

        /// <summary>
        /// Gets When the status expires, if status_text has content. If this is 0 it will not expire.
        /// </summary>
        public DateTimeOffset? StatusExpiration { get; set; }

        /// <summary>
        ///     Gets the status to display with the user.
        /// </summary>
        public string StatusText { get; set; }

        /// <summary>
        ///     Gets the canonical status to display with the user.
        /// </summary>
        public string StatusTextCanonical { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user's team.
        /// </summary>
        public string Team { get; set; }

        /// <summary>
        ///     Gets the user's title at the organization.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///     Get the user's custom fields.
        /// </summary>
        [JsonProperty("fields")]
        public IDictionary<string, Field> Fields
        {
            get
            {
                // Reads never return null; an empty dictionary is created on first access.
                return _fields ?? (_fields = new Dictionary<string, Field>());
            }
            set
            {
                // Null may be assigned; the next read replaces it with an empty dictionary.
                _fields = value;
            }
        }
        #endregion Properties
    }
}
