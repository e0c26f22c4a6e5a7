/*
 * Two logging channels, each with info, warning and error levels. The Log methods take a message
 * plus params arguments. The Report methods take a summary and a details text.
 */
using System.Management.Automation;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface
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
