/*
 * Implements ILogger over an Orchestrator activity logger, either one passed in or one built from
 * an activity response and a context string. Every message is brace-escaped before it is passed
 * on. A FormatException from the logger is caught and logged as an error instead of reaching the
 * caller.
 */
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Evmeto.IntegrationPack.Common.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Domain
{
    public class Logger : ILogger
    {
        private readonly IActivityLogger _activityLogger;

        public Logger(IActivityLogger logger)
        {
            _activityLogger = logger;
        }

        public Logger(IActivityResponse response, string loggerContext)
        {
            // Builds an ActivityLogger that writes to the given response under the given context.
            _activityLogger = new ActivityLogger(loggerContext, response);
        }

        public void LogInfo(string message)
        {
            try
            {
                _activityLogger.LogInfo(Escape(message));
            }
            catch (System.FormatException ex)
            {
                LogFormatException(ex);
            }
        }

        public void LogWarning(string message)
        {
            try
            {
                _activityLogger.LogWarning(Escape(message));
            }
            catch (System.FormatException ex)
            {
                LogFormatException(ex);
            }
        }

        public void LogError(string message)
        {
            try
            {
                _activityLogger.LogError(Escape(message));
            }
            catch (System.FormatException ex)
            {
               LogFormatException(ex);
            }
        }

        public void ReportInfo(string summary, string message)
        {
            try
            {
                // Only the message is escaped; summary is passed through unchanged.
                _activityLogger.ReportInfo(summary, Escape(message));
            }
            catch (System.FormatException ex)
            {
                LogFormatException(ex);
            }
        }

        public void ReportWarning(string summary, string message)
        {
            try
            {
                _activityLogger.ReportWarning(summary, Escape(message));
            }
            catch (System.FormatException ex)
            {
                LogFormatException(ex);
            }
        }

        public void ReportError(string summary, string message)
        {
            try
            {
                _activityLogger.ReportError(summary, Escape(message));
            }
            catch (System.FormatException ex)
            {
                LogFormatException(ex);
            }
        }

        /// <summary>
        /// Calls the inner logger directly, so a FormatException here is not caught again.
        /// </summary>
        private void LogFormatException(System.FormatException ex)
        {
            _activityLogger.LogError("Format Exception: " + Escape(ex.Message));
        }

        private static string Escape(string info)
        {
            // Doubles each brace, the escape composite formatting uses, so "{id}" becomes "{{id}}"
            // and shows as literal text; the message must not be null, since Replace is called on
            // it.
            return info.Replace("{", "{{").Replace("}", "}}");
        }
    }
}
