/*
 * Declares three message levels that take a composite format string with arguments, and three
 * event report levels that take a summary and details.
 */
namespace Evmeto.Common.PowerShellFramework.Context
{
    public interface IActivityLogger
    {
        void LogInfo(string message, params object[] arguments);
        void LogWarning(string message, params object[] arguments);
        void LogError(string message, params object[] arguments);
        void ReportInfo(string summary, string details);
        void ReportWarning(string summary, string details);
        void ReportError(string summary, string details);
    }
}
