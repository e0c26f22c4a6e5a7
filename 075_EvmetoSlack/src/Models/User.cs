using System;
using EnsureThat;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents a user.
    /// </summary>
    public sealed class User
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <param name="id">
        ///     The unique ID of the user.
        /// </param>
        public User(string id)
        {
            // Rejects a null or empty id. UserId is get-only, so it is fixed for the object's
            // lifetime.
            UserId = Ensure.String.IsNotNullOrEmpty(id, nameof(id));
        }

        #endregion Constructors

        public string Color { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user.
        /// </summary>
        public string UserId { get; }

        /// <summary>
        ///     Gets the value indicating whether the user is an administrator.
        /// </summary>
        public bool IsAdmin { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the user is an application user.
        /// </summary>
        public bool IsAppUser { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the user is a bot.
        /// </summary>
        public bool IsBot { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the user has been deleted.
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        ///     Gets the value indictating whether the user has confirmed their email address.
        /// </summary>
        public bool IsEmailConfirmed { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the user is an owner.
        /// </summary>
        public bool IsOwner { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the user is the primary owner.
        /// </summary>
        public bool IsPrimaryOwner { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the user is restricted.
        /// </summary>
        public bool IsRestricted { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the user is an ultra restricted user.
        /// </summary>
        public bool IsUltraRestricted { get; set; }

        /// <summary>
        ///     Gets the username.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets the user profile.
        /// </summary>
        public Profile Profile { get; set; }

        /// <summary>
        ///     Gets the real name of the user.
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        ///     Gets the team identifier the user belongs to.
        /// </summary>
        public string TeamId { get; set; }

        public string TimeZone { get; set; }

        public string TimeZoneLabel { get; set; }

        /// <summary>
        /// Defaults to TimeSpan.Zero when not assigned.
        /// </summary>
        public TimeSpan TimeZoneOffset { get; set; }

        /// <summary>
        ///     Gets the date and time the user account was last updated.
        /// </summary>
        public DateTimeOffset Updated { get; set; }
        /// <summary>
        /// Independent of Updated; nothing here keeps the two values in agreement.
        /// </summary>
        public long UpdatedTimeStamp { get; set; }

    }
}
