/*
 * Writes log messages and reported events to an Orchestrator activity response, tagging log
 * messages with a context label. The Log methods fill in their arguments and add the context
 * prefix through Format before calling the matching response log method. The Report methods send a
 * separate summary plus the formatted detail, without the prefix. When no response was supplied,
 * every call does nothing.
 */
namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    using Data;
    using Extensions;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public class ActivityLogger : IActivityLogger
    {
        private readonly IActivityResponse _response;
        /// <summary>
        /// Label shown in square brackets before each Log message; Report events never carry it.
        /// </summary>
        private readonly string _context;

        public ActivityLogger(string context, IActivityResponse response)
        {
            _context = context;
            _response = response;
        }

        public void LogInfo(string message, params object[] arguments)
        {
            if (_response != null)
            {
                _response.LogInfoMessage(this.Format(message, arguments));
            }
        }

        public void LogWarning(string message, params object[] arguments)
        {
            if (_response != null)
            {
                _response.LogWarningMessage(this.Format(message, arguments));
            }
        }

        public void LogError(string message, params object[] arguments)
        {
            if (_response != null)
            {
                _response.LogErrorMessage(this.Format(message, arguments));
            }
        }

        public void ReportInfo(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var message = format.FormatWith(arguments);
                _response.ReportInfoEvent(summary, message);
            }
        }

        public void ReportWarning(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var message = format.FormatWith(arguments);
                _response.ReportWarningEvent(summary, message);
            }
        }

        public void ReportError(string summary, string format, params object[] arguments)
        {
            if (_response != null)
            {
                var message = format.FormatWith(arguments);
                _response.ReportErrorEvent(summary, message);
            }
        }

        /// <summary>
        /// Formats in two stages, first the arguments into the message and then the result into the
        /// prefix, so context "Query" with "Found {0}" and 3 gives "[Query] Found 3".
        /// </summary>
        private string Format(string format, params object[] arguments)
        {
            var message = format.FormatWith(arguments);
            return "[{0}] {1}".FormatWith(_context, message);
        }
    }
}
