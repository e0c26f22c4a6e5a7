/*
 * Declares two sets of logging calls, each at three severities. The Log methods take a message
 * with format arguments, while the Report methods also take a summary ahead of the format string.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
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
