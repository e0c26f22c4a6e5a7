namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Provides a logger interface for use when testing monitors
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
