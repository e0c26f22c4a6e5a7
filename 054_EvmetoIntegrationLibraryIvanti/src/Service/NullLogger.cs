/*
 * Logger that discards every message and holds no state; IvantiService uses it when built without
 * a logger. The private constructor makes the shared Instance the only object of this type.
 */
namespace Evmeto.IntegrationLibrary.Ivanti.Service
{
    public class NullLogger : ILogger
    {
        public static readonly ILogger Instance = new NullLogger();

        private NullLogger() { }

        public void LogInfo(string message)
        { }

        public void LogWarning(string message)
        { }

        public void LogError(string message)
        { }

        public void ReportInfo(string summary, string message)
        { }

        public void ReportWarning(string summary, string message)
        { }

        public void ReportError(string summary, string message)
        { }
    }
}
