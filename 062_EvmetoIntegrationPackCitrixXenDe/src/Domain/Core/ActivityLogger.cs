/*
 * Forwards log messages and report events to an activity response, tagging log messages with a
 * context label. Log messages are formatted with the invariant culture and prefixed with the
 * context in brackets, while report events pass summary and details through unchanged.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class ActivityLogger : IActivityLogger
    {
        readonly string _context;
        readonly IActivityResponse _response;

        /// <summary>
        /// The response may be null; every method below then does nothing.
        /// </summary>
        public ActivityLogger(string context, IActivityResponse response)
        {
            _context = context;
            _response = response;
        }

        public void LogInfo(string message, params object[] arguments)
        {
            if (_response != null)
                _response.LogInfoMessage(Format(message, arguments));
        }

        public void LogWarning(string message, params object[] arguments)
        {
            if (_response != null)
                _response.LogWarningMessage(Format(message, arguments));
        }

        public void LogError(string message, params object[] arguments)
        {
            if (_response != null)
                _response.LogErrorMessage(Format(message, arguments));
        }

        public void ReportInfo(string summary, string details)
        {
            if (_response != null)
                _response.ReportInfoEvent(summary, details);
        }

        public void ReportWarning(string summary, string details)
        {
            if (_response != null)
                _response.ReportWarningEvent(summary, details);
        }

        public void ReportError(string summary, string details)
        {
            if (_response != null)
                _response.ReportErrorEvent(summary, details);
        }

        /// <summary>
        /// For example, context "Start" with message "Machine {0}" and argument "VM1" gives
        /// "[Start] Machine VM1". The invariant culture keeps numbers and dates in the text
        /// independent of the host's locale.
        /// </summary>
        string Format(string message, params object[] arguments) =>
            $"[{_context}] {string.Format(System.Globalization.CultureInfo.InvariantCulture, message, arguments)}";
        
    }
}
