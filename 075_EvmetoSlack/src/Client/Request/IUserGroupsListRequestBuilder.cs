using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IUserGroupsListRequestBuilder
    {
        /// <summary>
        /// encoded team id to list user groups in, required if org token is used
        /// </summary>
        IUserGroupsListRequestBuilder Team(string value);

        /// <summary>
        /// include disabled user groups
        /// </summary>
        IUserGroupsListRequestBuilder IncludeDisabled(bool value = true);

        /// <summary>
        /// include the list of users for each User Group
        /// </summary>
        IUserGroupsListRequestBuilder IncludeUsers(bool value = true);

        /// <summary>
        /// include the number of users in each User Group
        /// </summary>
        IUserGroupsListRequestBuilder IncludeCount(bool value = true);
    }
}
