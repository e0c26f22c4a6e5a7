/*
 * Declares logging at info, warning and error levels, where Log calls take one message and Report
 * calls add a summary.
 */
namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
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
