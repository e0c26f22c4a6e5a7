/*
 * Logging contract with two families: Log methods take a message with format arguments, while
 * Report methods also take a separate summary next to the format string.
 */
namespace Evmeto.IntegrationPack.CA.Spectrum.Domain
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
