using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client
{
    /// <summary>
    /// The team.info method of the Web API.
    /// </summary>
    internal interface ITeamClient
    {
        TeamInfoResponse Info(string team = null);
    }
}
