/*
 * Wraps an Orchestrator activity response so the activity code can log messages and raise events
 * through one object. The three Log methods put the bracketed context in front of each message, so
 * context "Create" and message "done" become "[Create] done". The three Report methods pass the
 * summary and details through unchanged. If the response is null, every method does nothing.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    /// <summary>
    ///     Wraps the output of an activity.
    /// </summary>
    public sealed class ActivityLogger : IActivityLogger
    {
        private readonly string _context;
        private readonly IActivityResponse _response;

        public ActivityLogger(string context, IActivityResponse response)
        {
            // A null context falls back to "ServiceNow", so the log prefix is never "[] ".
            _context = context ?? "ServiceNow";
            _response = response;
        }

        public void LogError(string message)
        {
            // The null-conditional call turns logging into a no-op when no response was supplied,
            // rather than throwing.
            _response?.LogErrorMessage("[" + _context + "] " + message);
        }

        public void LogInfo(string message)
        {
            _response?.LogInfoMessage("[" + _context + "] " + message);
        }

        public void LogWarning(string message)
        {
            _response?.LogWarningMessage("[" + _context + "] " + message);
        }

        public void ReportError(string summary, string details)
        {
            // Report events carry no context prefix, unlike the Log methods.
            _response?.ReportErrorEvent(summary, details);
        }

        public void ReportInfo(string summary, string details)
        {
            _response?.ReportInfoEvent(summary, details);
        }

        public void ReportWarning(string summary, string details)
        {
            _response?.ReportWarningEvent(summary, details);
        }
    }
}
