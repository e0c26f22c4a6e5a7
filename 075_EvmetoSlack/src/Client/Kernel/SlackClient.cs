using System;

namespace Evmeto.Slack.Client.Kernel
{
    /// <summary>
    /// Provides access to the Slack API.
    /// </summary>
    internal class SlackClient : ISlackClient
    {
        /// <summary>
        /// Each sub-client is created on first use only. Lazy's default mode makes creation
        /// thread-safe, so each is built at most once per SlackClient.
        /// </summary>
        private readonly Lazy<IConversationsClient> _conversations;
        private readonly Lazy<IUsersClient> _users;
        private readonly Lazy<ITeamClient> _team;
        private readonly Lazy<IChatClient> _chat;
        private readonly Lazy<IUserGroupsClient> _userGroups;

        /// <summary>
        /// Initializes a new instance of the <see cref="SlackClient"/> class
        /// with the specified token.
        /// </summary>
        public SlackClient(string token)
        {
            // The token is not checked here. A null or empty token only fails when a sub-client is
            // first built, in the base constructor's check.
            Token = token;
            _conversations = new Lazy<IConversationsClient>(() =>
                    new ConversationsClient(Token)
            );
            _chat = new Lazy<IChatClient>(() =>
                    new ChatClient(Token)
            );
            _team = new Lazy<ITeamClient>(() =>
                new TeamClient(Token)
            );
            _users = new Lazy<IUsersClient>(() =>
                new UsersClient(Token)
            );
            _userGroups = new Lazy<IUserGroupsClient>(() =>
                new UserGroupClient(Token)
            );
        }

        /// <summary>
        /// This token is used for all actions performed on Slack through this instance.
        /// </summary>
        public string Token { get; }

        /// <summary>
        /// Gets the <see cref="IChatClient"/>.
        /// </summary>
        public IChatClient Chat => _chat.Value;

        /// <summary>
        /// Gets the <see cref="IConversationsClient"/>.
        /// </summary>
        public IConversationsClient Conversations => _conversations.Value;

        /// <summary>
        /// Gets the <see cref="ITeamClient"/>.
        /// </summary>
        public ITeamClient Team => _team.Value;

        /// <summary>
        /// Gets the <see cref="IUsersClient"/>.
        /// </summary>
        public IUsersClient Users => _users.Value;

        /// <summary>
        /// Gets the <see cref="IUserGroupsClient"/>.
        /// </summary>
        public IUserGroupsClient UserGroups => _userGroups.Value;
    }
}
