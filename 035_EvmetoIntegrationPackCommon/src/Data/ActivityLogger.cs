using Evmeto.IntegrationPack.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Data
{
    /// <summary>
    /// Log messages are prefixed with the context, while Report calls pass the summary and detail
    /// unprefixed.
    /// </summary>
    public class ActivityLogger : IActivityLogger
    {
        private readonly IActivityResponse _response;

        /// <summary>
        /// The context is inserted verbatim into the "[context] message" prefix; a null context
        /// gives "[] message".
        /// </summary>
        private readonly string _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityLogger" /> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="response">The response.</param>
        public ActivityLogger(string context, IActivityResponse response)
        {
            _context = context;
            _response = response;
        }

        /// <summary>
        /// Logs an information message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogInfo(string message, params object[] arguments)
        {
            // With a null response every call becomes a no-op, so this type can be built without a
            // host response.
            if (null != _response)
                _response.LogInfoMessage(Format(message, arguments));
        }

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogWarning(string message, params object[] arguments)
        {
            if (null != _response)
                _response.LogWarningMessage(Format(message, arguments));
        }

        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogError(string message, params object[] arguments)
        {
            if (null != _response)
                _response.LogErrorMessage(Format(message, arguments));
        }

        /// <summary>
        /// Reports an information message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void ReportInfo(string summary, string message, params object[] arguments)
        {
            if (null != _response)
            {
                // Formatting uses the invariant culture and throws if message is null or a
                // placeholder exceeds the arguments.
                var detail = message.FormatWith(arguments);
                _response.ReportInfoEvent(summary, detail);
            }
        }

        /// <summary>
        /// Reports a warning message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void ReportWarning(string summary, string message, params object[] arguments)
        {
            if (null != _response)
            {
                var detail = message.FormatWith(arguments);
                _response.ReportWarningEvent(summary, detail);
            }
        }

        /// <summary>
        /// Reports an error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void ReportError(string summary, string message, params object[] arguments)
        {
            if (null != _response)
            {
                var detail = message.FormatWith(arguments);
                _response.ReportErrorEvent(summary, detail);
            }
        }

        private string Format(string format, params object[] arguments)
        {
            var message = format.FormatWith(arguments);
            // For example, context "Ping" and message "ok" give "[Ping] ok". The message is
            // formatted first, so braces in the context are never parsed as placeholders.
            return "[{0}] {1}".FormatWith(_context, message);
        }
    }
}
