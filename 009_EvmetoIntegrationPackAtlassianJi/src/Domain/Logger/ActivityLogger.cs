/*
 * Writes activity log messages and reported events to an Orchestrator IActivityResponse, adding a
 * "[context]" prefix to each text. Every public method first checks that a response was supplied,
 * so a logger built with a null response does nothing on any call. Each method builds its text
 * through Format and then calls the matching info, warning or error method on the response.
 */
using System.Globalization;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Logger
{
    public class ActivityLogger : IActivityLogger
    {
        private readonly string _context;
        /// <summary>
        /// May be null; every public method checks it before calling and otherwise skips the
        /// message.
        /// </summary>
        private readonly IActivityResponse _response;

        public ActivityLogger(string context, IActivityResponse response)
        {
            _context = context;
            _response = response;
        }

        public void LogInfo(string message, params object[] arguments)
        {
            if (_response != null)
            {
                _response.LogInfoMessage(Format(message, arguments));
            }
        }

        public void LogWarning(string message, params object[] arguments)
        {
            if (_response != null)
            {
                _response.LogWarningMessage(Format(message, arguments));
            }
        }

        public void LogError(string message, params object[] arguments)
        {
            if (_response != null)
            {
                _response.LogErrorMessage(Format(message, arguments));
            }
        }

        public void ReportInfo(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var detail = Format(format, arguments);
                _response.ReportInfoEvent(summary, detail);
            }
        }

        public void ReportWarning(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var detail = Format(format, arguments);
                _response.ReportWarningEvent(summary, detail);
            }
        }

        public void ReportError(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var detail = Format(format, arguments);
                _response.ReportErrorEvent(summary, detail);
            }
        }

        /// <summary>
        /// Formats in two passes with the invariant culture: first the caller's placeholders, then
        /// the context prefix. For example, context "Create Issue", message "Id {0}" and argument
        /// 42 give "[Create Issue] Id 42". Because the message goes through string.Format, any
        /// literal brace in it must be doubled or the call throws FormatException.
        /// </summary>
        private string Format(string message, params object[] arguments)
        {
            var formattedMessage = string.Format(CultureInfo.InvariantCulture, message, arguments);
            return string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", _context, formattedMessage);
        }
    }
}
