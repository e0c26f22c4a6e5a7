namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using Evmeto.BMC.Helix.Itsm.Core;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using EnsureThat;

    /// <summary>
    /// Class ActivityLogger.
    /// </summary>
    public class ActivityLogger : IActivityLogger
    {
        /// <summary>
        /// This context is stored but no method in this class reads it.
        /// </summary>
        private readonly string _context;
        private readonly IActivityResponse _response;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityLogger"/> class.
        /// </summary>
        /// <param name="context">The context where the logs are being written from, e.g. workflow/runbook name.</param>
        /// <param name="response">The response to publish logs to.</param>
        public ActivityLogger(string context, IActivityResponse response)
        {   
            // Neither argument is checked, so a logger can be built with a null response.
            _context = context;
            _response = response;
        }

        /// <summary>
        /// Logs the error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogError(string message)
        {
            Ensure.String.IsNotNullOrEmpty(message, nameof(message));

            // A null response turns log calls into no-ops, unlike the Report methods below, which
            // need a response.
            _response?.LogErrorMessage(message);
        }

        /// <summary>
        /// Logs the informational message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogInfo(string message)
        {
            Ensure.String.IsNotNullOrEmpty(message, nameof(message));

            _response?.LogInfoMessage(message);
        }

        /// <summary>
        /// Logs the warning.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogWarning(string message)
        {
            Ensure.String.IsNotNullOrEmpty(message, nameof(message));

            _response?.LogWarningMessage(message);
        }

        /// <summary>
        /// Publishes a new error event.
        /// </summary>
        /// <param name="summary">The summary.</param>
        /// <param name="message">The message.</param>
        public void ReportError(string summary, string message)
        {
            Ensure.String.IsNotNullOrEmpty(summary, nameof(summary));

            // No null-conditional here: with a null response this throws. Only the summary is
            // checked, so the message may be null or empty.
            _response.ReportErrorEvent(summary, message);
        }

        /// <summary>
        /// Publishes a new informational event.
        /// </summary>
        /// <param name="summary">The summary.</param>
        /// <param name="message">The message.</param>
        public void ReportInfo(string summary, string message)
        {
            Ensure.String.IsNotNullOrEmpty(summary, nameof(summary));

            // The same rule as ReportError applies: the response must not be null, and only the
            // summary has to be non-empty.
            _response.ReportInfoEvent(summary, message);
        }

        /// <summary>
        /// Publishes a new warning event.
        /// </summary>
        /// <param name="summary">The summary.</param>
        /// <param name="message">The message.</param>
        public void ReportWarning(string summary, string message)
        {
            Ensure.String.IsNotNullOrEmpty(summary, nameof(summary));

            // The same rule as ReportError applies: the response must not be null, and only the
            // summary has to be non-empty.
            _response.ReportWarningEvent(summary, message);
        }
    }
}
