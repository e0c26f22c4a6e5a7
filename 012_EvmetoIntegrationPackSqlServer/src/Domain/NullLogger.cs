namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Logger that discards every message; the designer's gateway logs nothing.
    /// </summary>
    public class NullLogger : IActivityLogger
    {
        /// <summary>
        /// The constructor is private, so this shared instance is the only one.
        /// </summary>
        public static readonly IActivityLogger Instance = new NullLogger();

        private NullLogger()
        {
        }

        public void LogInfo(string message, params object[] arguments)
        {
        }

        public void LogWarning(string message, params object[] arguments)
        {
        }

        public void LogError(string message, params object[] arguments)
        {
        }

        public void ReportInfo(string summary, string format, params object[] arguments)
        {
        }

        public void ReportWarning(string summary, string format, params object[] arguments)
        {
        }

        public void ReportError(string summary, string format, params object[] arguments)
        {
        }
    }
}
