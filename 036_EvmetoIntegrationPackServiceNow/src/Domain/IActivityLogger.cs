/*
 * Logging contract with two families at info, warning and error levels. The Log methods take a
 * message and its arguments, while the Report methods also take a summary alongside a format
 * string and arguments.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Domain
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
