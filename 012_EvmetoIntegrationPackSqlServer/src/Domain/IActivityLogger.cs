/*
 * Logging contract at three levels: the Log methods take a format and arguments, while the Report
 * methods also take a separate summary, as MonitorTable uses for its warning.
 */
namespace Evmeto.IntegrationPack.SqlServer.Domain
{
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
