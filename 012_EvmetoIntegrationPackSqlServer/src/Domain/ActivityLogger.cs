/*
 * Sends log messages and reported events to an Orchestrator activity response. Log methods format
 * the message with invariant culture and then prefix it with the context in square brackets.
 * Report methods format only the details through Strings.FormatInvariant and pass the summary
 * unchanged. Every method does nothing when the response is null, so a logger built without a
 * response is harmless.
 */
using System.Globalization;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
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

        public void LogInfo(string message, params object[] arguments)
        {
            // The null response is checked before formatting, so a bad format string costs nothing
            // when there is nowhere to log.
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
                // Only the details are treated as a format string, so braces in the summary need
                // no escaping.
                var details = Strings.FormatInvariant(format, arguments);
                _response.ReportInfoEvent(summary, details);
            }
        }
        public void ReportWarning(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var details = Strings.FormatInvariant(format, arguments);
                _response.ReportWarningEvent(summary, details);
            }
        }

        public void ReportError(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var details = Strings.FormatInvariant(format, arguments);
                _response.ReportErrorEvent(summary, details);
            }
        }

        /// <summary>
        /// Formats in two passes. With context "Query", message "Read {0} rows" and argument 5, the
        /// first pass gives "Read 5 rows" and the result is "[Query] Read 5 rows". string.Format
        /// throws FormatException if the message refers to more arguments than were given.
        /// </summary>
        private string Format(string message, params object[] arguments)
        {
            var strMessage = string.Format(CultureInfo.InvariantCulture, message, arguments);
            return string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", _context, strMessage);
        }
    }
}
