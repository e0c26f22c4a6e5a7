/*
 * Fills a message's placeholders using the invariant culture, tags the text with a context label,
 * and passes it to an Orchestrator activity response as a log message or reported event. Every
 * public method does nothing when the constructor was given a null response, so the logger can be
 * built and called without one.
 */
using System.Globalization;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain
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
            // A null response turns the call into a no-op, and Format is not run either.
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
                // Only the details pass through Format and get the context prefix; the summary is
                // forwarded unchanged.
                var details = Format(format, arguments);
                _response.ReportInfoEvent(summary, details);
            }
        }

        public void ReportWarning(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var details = Format(format, arguments);
                _response.ReportWarningEvent(summary, details);
            }
        }

        public void ReportError(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var details = Format(format, arguments);
                _response.ReportErrorEvent(summary, details);
            }
        }

        /// <summary>
        /// Formats in two passes: the caller's placeholders are filled first, then that text is
        /// inserted as an argument, so braces in the expanded text or in _context are not parsed
        /// again. Example: context "Alarm", message "Found {0}", argument 3 gives "[Alarm] Found
        /// 3".
        /// </summary>
        private string Format(string message, params object[] arguments)
        {
            var text = string.Format(CultureInfo.InvariantCulture, message, arguments);

            return string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", _context, text);
        }
    }
}
