/*
 * Logging contract: the Log methods take a message with arguments, and the Report methods add a
 * summary. ExecuteContext implements it by forwarding to an ActivityLogger it creates on first
 * use.
 */
namespace Evmeto.Common.Integration.Activity.Log
{
    public interface IActivityLogger
    {
        void LogInfo(string message, params object[] arguments);
        void LogWarning(string message, params object[] arguments);
        void LogError(string message, params object[] arguments);
        void ReportInfo(string summary, string message, params object[] arguments);
        void ReportWarning(string summary, string message, params object[] arguments);
        void ReportError(string summary, string message, params object[] arguments);
    }
}
