using System;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client
{
    /// <summary>
    /// The usergroups.* methods of the Web API.
    /// </summary>
    internal interface IUserGroupsClient
    {
        UserGroupsListResponse List(Action<IUserGroupsListRequestBuilder> action);
    }
}
