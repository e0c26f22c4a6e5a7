/*
 * Declares the logging surface activities write through: Log methods take a composite format
 * string plus arguments, Report methods also carry a summary alongside the formatted detail.
 */
namespace Evmeto.IntegrationPack.Common.Data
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
