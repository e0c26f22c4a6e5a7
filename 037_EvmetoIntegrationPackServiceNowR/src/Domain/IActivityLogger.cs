/*
 * Logging contract: Log methods take one message, Report methods take a summary plus details, at
 * info, warning and error levels.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public interface IActivityLogger
    {
        void LogInfo(string message);
        void LogWarning(string message);
        void LogError(string message);
        void ReportInfo(string summary, string details);
        void ReportWarning(string summary, string details);
        void ReportError(string summary, string details);
    }
}
