namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    /// <summary>
    /// Messages and events of a run, sent to the runbook's log.
    /// </summary>
    public interface IActivityLogger
    {
        void LogInfo(string message, params object[] arguments);
        void LogWarning(string message, params object[] arguments);
        void LogError(string message, params object[] arguments);

        void ReportInfo(string summary, string format, params object[] arguments);
        void ReportWarning(string summary, string format, params object[] arguments);
        void ReportError(string summary, string format, params object[] arguments);
    }
}
