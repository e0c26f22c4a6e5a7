namespace Evmeto.Slack.Client
{
    /// <summary>
    /// The Slack Web API for one token, by method family.
    /// </summary>
    internal interface ISlackClient
    {
        IChatClient Chat { get; }

        IConversationsClient Conversations { get; }

        ITeamClient Team { get; }

        IUsersClient Users { get; }

        IUserGroupsClient UserGroups { get; }
    }
}
