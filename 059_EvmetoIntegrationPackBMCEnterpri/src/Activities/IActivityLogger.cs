/*
 * Defines the logging contract activities receive: Log methods write a message with format
 * arguments at three levels, while Report methods take a summary plus details.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    public interface IActivityLogger
    {
        void LogInfo(string message, params object[] args);
        void LogWarning(string message, params object[] args);
        void LogError(string message, params object[] args);

        void ReportInfo(string summary, string details);
        void ReportWarning(string summary, string details);
        void ReportError(string summary, string details);
    }
}
