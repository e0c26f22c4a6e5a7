/*
 * Chooses how users are sent in requests: Server sends them by name, Cloud by accountId.
 */
namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public enum DeploymentType
    {
        Server = 0,
        Cloud = 1
    }
}
