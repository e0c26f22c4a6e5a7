namespace Evmeto.IntegrationLibrary.Autotask.Service
{
    /// <summary>
    /// Where the service writes its messages: Log methods take a message, Report methods a summary
    /// beside it.
    /// </summary>
    public interface ILogger
    {
        void LogInfo(string message);
        void LogWarning(string message);
        void LogError(string message);

        void ReportInfo(string summary, string message);
        void ReportWarning(string summary, string message);
        void ReportError(string summary, string message);
    }
}
