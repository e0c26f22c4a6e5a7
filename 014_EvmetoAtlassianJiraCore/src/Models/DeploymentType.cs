/*
 * Enum naming the two Jira deployment kinds: server and cloud.
 */
namespace Evmeto.Atlassian.Jira.Core.Models
{
    public enum DeploymentType
    {
        Server,

        Cloud
    }
}
