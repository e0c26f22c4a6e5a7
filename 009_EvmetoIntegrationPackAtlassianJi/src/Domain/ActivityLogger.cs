/*
 * Formats a message with invariant-culture composite formatting, puts the bracketed context given
 * at construction in front of it, and passes it to the activity response as a log message or as a
 * reported event with a summary. When the response is null every method does nothing, so the
 * logger also works where no response exists.
 */
using System.Globalization;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    public class ActivityLogger : IActivityLogger
    {
        private readonly string _context;
        private readonly IActivityResponse _response;

        public ActivityLogger(string context, IActivityResponse response)
        {
            _context = context;
            _response = response;
        }

        /// <summary>
        /// The null-conditional call also skips evaluating Format, so with no response the message
        /// is never formatted.
        /// </summary>
        public void LogInfo(string message, params object[] arguments)
        {
            _response?.LogInfoMessage(Format(message, arguments));
        }

        public void LogWarning(string message, params object[] arguments)
        {
            _response?.LogWarningMessage(Format(message, arguments));
        }

        public void LogError(string message, params object[] arguments)
        {
            _response?.LogErrorMessage(Format(message, arguments));
        }

        /// <summary>
        /// Only the description is formatted and prefixed; the summary goes to the event as given.
        /// </summary>
        public void ReportInfo(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var description = Format(format, arguments);
                _response.ReportInfoEvent(summary, description);
            }
        }

        public void ReportWarning(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var description = Format(format, arguments);
                _response.ReportWarningEvent(summary, description);
            }
        }

        public void ReportError(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var description = Format(format, arguments);
                _response.ReportErrorEvent(summary, description);
            }
        }

        /// <summary>
        /// Example: context "Create", message "Added {0} items" and argument 3 give "[Create] Added
        /// 3 items". Literal braces in a message must be doubled, or string.Format throws
        /// FormatException.
        /// </summary>
        private string Format(string message, params object[] arguments)
        {
            var formattedMessage = string.Format(CultureInfo.InvariantCulture, message, arguments);
            return string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", _context, formattedMessage);
        }
    }
}
