/*
 * Sends log messages and event reports to an Orchestrator activity response. Each log call becomes
 * a context-prefixed, invariant-culture string, while reports pass the summary and details through
 * without a prefix. Every method does nothing when the response given at construction is null.
 */
using System.Globalization;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework.Context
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


        #region Private methods
        /// <summary>
        /// Formats in two passes: first the arguments go into the message, then the result is
        /// placed after the bracketed context. For example, context Copy, message "Found {0} files"
        /// and argument 3 give "[Copy] Found 3 files". Literal braces in the message must be
        /// doubled, or string.Format throws FormatException.
        /// </summary>
        private string Format(string message, params object[] arguments)
        {
            var formattedMessage = string.Format(CultureInfo.InvariantCulture, message, arguments);
            return string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", _context, formattedMessage);
        }
        #endregion
    }
}
