/*
 * Sends an activity's log lines and report events to an IActivityResponse, running each message
 * and its arguments through FormatWith first. The Log methods put the logger's context in front as
 * a bracketed prefix when one is set. The Report methods pass a summary plus the formatted message
 * and add no prefix. When the response is null, every method returns without doing anything, so a
 * logger built without a response can still be called.
 */
using Evmeto.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Activity.Log
{
    public class ActivityLogger : IActivityLogger
    {
        /// <summary>
        /// Prefix text for log lines. Null or empty means the lines are sent with no prefix.
        /// </summary>
        private readonly string _context;
        private readonly IActivityResponse _response;


        public ActivityLogger(string context, IActivityResponse response)
        {
            _context = context;
            _response = response;
        }


        /// <summary>
        /// Each Log method formats through Format, so the context prefix appears on info, warning
        /// and error lines alike.
        /// </summary>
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

        /// <summary>
        /// Unlike the Log methods, the message here skips Format, so the context prefix is never
        /// added. The summary is passed on exactly as given.
        /// </summary>
        public void ReportInfo(string summary, string message, params object[] arguments)
        {
            if (_response != null)
            {
                string formattedMessage = message.FormatWith(arguments);
                _response.ReportInfoEvent(summary, formattedMessage);
            }
        }

        public void ReportWarning(string summary, string message, params object[] arguments)
        {
            if (_response != null)
            {
                string formattedMessage = message.FormatWith(arguments);
                _response.ReportWarningEvent(summary, formattedMessage);
            }
        }

        public void ReportError(string summary, string message, params object[] arguments)
        {
            if (_response != null)
            {
                string formattedMessage = message.FormatWith(arguments);
                _response.ReportErrorEvent(summary, formattedMessage);
            }
        }

        /// <summary>
        /// The prefix is built by formatting "[{0}]" with the context and is joined to the
        /// formatted message by a single space. For example, with context Sync the line starts with
        /// [Sync], a space, then the message.
        /// </summary>
        private string Format(string message, params object[] arguments)
        {
            string formattedMessage = message.FormatWith(arguments);
            if (_context.IsNullOrEmpty())
            {
                return formattedMessage;
            }

            return string.Join(" ", "[{0}]".FormatWith(_context), formattedMessage);
        }
    }
}
