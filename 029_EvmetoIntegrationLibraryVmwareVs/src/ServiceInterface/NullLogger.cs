/*
 * A logger that drops every message and report: all six methods have empty bodies. The private
 * constructor makes the static Instance the only way to get one, for use where an ILogger is
 * required but no output is wanted.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class NullLogger : ILogger
    {
        private NullLogger()
        { }

        public static readonly ILogger Instance = new NullLogger();

        public void LogInfo(string message, params object[] arguments)
        { }

        public void LogWarning(string message, params object[] arguments)
        { }

        public void LogError(string message, params object[] arguments)
        { }

        public void ReportInfo(string summary, string format, params object[] arguments)
        { }

        public void ReportWarning(string summary, string format, params object[] arguments)
        { }

        public void ReportError(string summary, string format, params object[] arguments)
        { }
    }
}
