using System;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client
{
    /// <summary>
    /// The users.* methods of the Web API.
    /// </summary>
    internal interface IUsersClient
    {
        UsersInfoResponse Info(Action<IUsersInfoRequestBuilder> action);

        UsersListResponse List(Action<IUsersListRequestBuilder> action);
    }
}
