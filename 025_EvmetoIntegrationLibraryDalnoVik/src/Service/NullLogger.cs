/*
 * Implements ILogger by discarding every message. The private constructor leaves the static
 * Instance as the only object, which the one-argument DalnoVikServiceBase constructor passes on.
 */
namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{

    /// <summary>
    /// A logger that does nothing.
    /// </summary>
    public class NullLogger : ILogger
    {
        private NullLogger() {}

        public void LogInfo(string message) {}

        public void LogWarning(string message) {}

        public void LogError(string message) {}

        public void ReportInfo(string summary, string message) {}

        public void ReportWarning(string summary, string message) {}

        public void ReportError(string summary, string message) {}

        public static readonly ILogger Instance = new NullLogger();

    }

}
