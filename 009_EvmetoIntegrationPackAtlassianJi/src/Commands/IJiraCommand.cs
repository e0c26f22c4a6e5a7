namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    /// <summary>
    /// Marks the inputs of one activity run; ExecuteContext hands each kind to its handler.
    /// </summary>
    public interface IJiraCommand
    {
    }
}
