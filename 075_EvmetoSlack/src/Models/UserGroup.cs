using System;
using EnsureThat;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents a user group.
    /// </summary>
    public sealed class UserGroup
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="UserGroup"/> class.
        /// </summary>
        /// <param name="id">
        ///     The unique ID of the user group.
        /// </param>
        /// <param name="name">
        ///     The name of the user group.
        /// </param>
        public UserGroup(string id, string name)
        {
            // The validated values are stored in settable properties, so later assignments can
            // still clear them. The parameterless constructor leaves both null.
            UserGroupId = Ensure.String.IsNotNullOrEmpty(id, nameof(id));
            Name = Ensure.String.IsNotNullOrEmpty(name, nameof(name));
        }

        /// <summary>
        /// Intentionally empty as needed by the serializer.
        /// </summary>
        public UserGroup()
        {
            
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Gets the date and time the user group was created.
        /// </summary>
        public DateTimeOffset? CreatedAt { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user who created the user group.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        ///     Gets the date and time the user group was disabled; <c>null</c> if the user group is active.
        /// </summary>
        public DateTimeOffset? DeletedAt { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user who disabled the user group.
        /// </summary>
        public string DeletedBy { get; set; }

        /// <summary>
        ///     Gets a short description of the user group.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     Gets a string that represents the handle of the user group.
        /// </summary>
        /// <example>
        ///     mytestuser_groups
        /// </example>
        public string Handle { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user group.
        /// </summary>
        public string UserGroupId { get; set; }

        /// <summary>
        ///     Gets the name of the user group.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets the unique ID of the workspace that the user group belongs to.
        /// </summary>
        public string TeamId { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user who most recently updated the user group.
        /// </summary>
        public string UpatedBy { get; set; }

        /// <summary>
        ///     Gets the date and time the user group was last updated.
        /// </summary>
        public DateTimeOffset? UpdatedAt { get; set; }

        /// <summary>
        ///     Gets the number of users in the user group.
        /// </summary>
        public int UserCount { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        ///     Gets a string that represents the user group.
        /// </summary>
        /// <returns>The user group name.</returns>
        public override string ToString()
        {
            // Always appends the id in parentheses, for example "Admins (S1)".
            return $"{Name} ({UserGroupId})";
        }
        #endregion Methods
    }
}
