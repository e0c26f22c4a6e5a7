using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Writes log messages and events to the activity's response under the pack's name.
    /// </summary>
    public sealed class Logger : ILogger
    {
        private readonly string _source;
        private readonly IActivityResponse _response;

        public Logger(string source, IActivityResponse response)
        {
            _source = source;
            _response = response;
        }

        /// <summary>
        /// The Log methods ignore the source; only events carry it.
        /// </summary>
        public void LogInfo(string message) => _response.LogInfoMessage(message);

        public void LogWarning(string message) => _response.LogWarningMessage(message);

        public void LogError(string message) => _response.LogErrorMessage(message);

        /// <summary>
        /// A null summary falls back to the source name given at construction, so an event has a
        /// summary even when the caller gives none.
        /// </summary>
        public void ReportInfo(string summary, string message) => _response.ReportInfoEvent(summary ?? _source, message);

        public void ReportWarning(string summary, string message) => _response.ReportWarningEvent(summary ?? _source, message);

        public void ReportError(string summary, string message) => _response.ReportErrorEvent(summary ?? _source, message);
    }

    /// <summary>
    /// Drops every message; used until Execute has a response to write to.
    /// </summary>
    public sealed class NullLogger : ILogger
    {
        /// <summary>
        /// Holds no state, so one shared instance serves every caller.
        /// </summary>
        public static readonly NullLogger Instance = new NullLogger();

        public void LogInfo(string message) { }
        public void LogWarning(string message) { }
        public void LogError(string message) { }
        public void ReportInfo(string summary, string message) { }
        public void ReportWarning(string summary, string message) { }
        public void ReportError(string summary, string message) { }
    }
}
