using System;
using System.Collections.Generic;

using EnsureThat;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents a channel.
    /// </summary>
    public sealed class Channel
    {
        #region Fields

        /// <summary>
        /// These backing fields stay null until a getter runs, which then creates an empty list for
        /// it.
        /// </summary>
        private IList<string> _pendingConnectedTeamIds;
        private IList<string> _pendingShared;
        private IList<string> _sharedTeamIds;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Channel"/> class.
        /// </summary>
        /// <param name="id">
        ///     The unique ID of the channel.
        /// </param>
        public Channel(string id)
        {
            // Rejects a null or empty id, so ChannelId is never empty on a constructed channel. It
            // is get-only and cannot change later.
            ChannelId = Ensure.String.IsNotNullOrEmpty(id, nameof(id));
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Gets the date and time that the channel was created.
        /// </summary>
        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        ///     Gets the unique ID of the user who created the channel.
        /// </summary>
        public string Creator { get; set; }

        /// <summary>
        ///     Gets the unique ID of the channel.
        /// </summary>
        public string ChannelId { get; }

        /// <summary>
        ///     Gets the value indicating whether the channel has been archived.
        /// </summary>
        public bool IsArchived { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the conversation is a channel.
        /// </summary>
        public bool IsChannel { get; set; }

        /// <summary>
        ///     Gets the value indicating whether any users in any Slack team has access to the channel.
        /// </summary>
        public bool IsExtShared { get; set; }

        /// <summary>
        ///     Gets the value indicating whether this is the default or 'general' channel for the workspace.
        /// </summary>
        public bool IsGeneral { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the channel is a legacy private group.
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the conversation is a direct message.
        /// </summary>
        public bool IsDirectMessage { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the calling user is a member of this conversation.
        /// </summary>
        public bool IsMember { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the conversation is a private multi-person direct message.
        /// </summary>
        public bool IsMultiparty { get; set; }

        /// <summary>
        ///     Gets the value indicating whether any users in workspace have access to the channel.
        /// </summary>
        public bool IsOrgShared { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the channel has any pending Slack Connect invites that have not been accepted yet.
        /// </summary>
        public bool IsPendingExtShared { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the conversation is private.
        /// </summary>
        public bool IsPrivate { get; set; }

        /// <summary>
        ///     Gets the value indicating whether the channel is shared into more than one workspace in Slack Connect.
        /// </summary>
        public bool IsShared { get; set; }

        /// <summary>
        ///     Gets the name of the conversation.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets the normalized name of the conversation.
        /// </summary>
        public string NormalizedName { get; set; }

        /// <summary>
        ///     Gets a list of unique IDs of all teams that have or team are trying to share this channel with.
        /// </summary>
        public IList<string> PendingConnectedTeamIds
        {
            get
            {
                // Lazily creates an empty list, so readers never see null even when nothing was
                // assigned.
                return _pendingConnectedTeamIds ?? (_pendingConnectedTeamIds = new List<string>());
            }
            set
            {
                // A null assigned here is replaced by a fresh empty list on the next read.
                _pendingConnectedTeamIds = value;
            }
        }

        /// <summary>
        ///     Gets a list of all pending external users (by their ID) who have been invited to the shared channel but haven’t responded yet.
        ///     If the list is empty, all invites have been accepted or there aren’t any pending invites.
        /// </summary>
        public IList<string> PendingShared
        {
            get
            {
                // Same lazy rule as PendingConnectedTeamIds: reads never return null.
                return _pendingShared ?? (_pendingShared = new List<string>());
            }
            set
            {
                // Setting null only resets the list; the next get creates a new empty one.
                _pendingShared = value;
            }
        }

        /// <summary>
        ///     Gets the conversation's purpose.
        /// </summary>
        public Purpose Purpose { get; set; }

        /// <summary>
        ///     Gets the unique IDs of the Slack teams the channel is shared with.
        /// </summary>
        public IList<string> SharedTeamIds
        {
            get
            {
                // Reads never return null; an unset or null value gives an empty list.
                return _sharedTeamIds ?? (_sharedTeamIds = new List<string>());
            }
            set
            {
                // The assigned list is stored as given, so callers that keep a reference see later
                // edits made through this property.
                _sharedTeamIds = value;
            }
        }

        /// <summary>
        ///     Gets the conversation topic.
        /// </summary>
        public Topic Topic { get; set; }

        /// <summary>
        ///     Gets an integer representing the number of unlinked users in the channel.
        /// </summary>
        public int Unlinked { get; set; }

        /// <summary>
        ///     Gets the User.
        /// </summary>
        public string User { get; set; }
        #endregion Properties
    }
}
