/*
 * Wraps an activity logger so that every log and report call escapes its message before passing it
 * on. A FormatException raised by the underlying logger is logged as an error instead of
 * propagating. It can wrap an existing logger or build one from an activity response and a logger
 * context name.
 */
using System;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationLibrary.Autotask.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Domain
{
    // ReSharper disable once UnusedMember.Global
    public class Logger : ILogger
    {
        private readonly IActivityLogger _activityLogger;
        public Logger(IActivityLogger logger)
        {
            _activityLogger = logger;
        }

        /// <summary>
        /// Builds an ActivityLogger from the response and the context name.
        /// </summary>
        public Logger(IActivityResponse response, string loggerContext)
        {
            _activityLogger = new ActivityLogger(loggerContext, response);
        }

        public void LogInfo(string message)
        {
            try
            {
                // The message is escaped before logging, and the other log and report methods
                // follow the same try pattern.
                _activityLogger.LogInfo(Escape(message));
            }
            catch (FormatException ex)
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
            catch (FormatException ex)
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
            catch (FormatException ex)
            {
                LogFormatException(ex);
            }
        }

        public void ReportInfo(string summary, string message)
        {
            try
            {
                // Report methods escape only the message; the summary is passed on as given.
                _activityLogger.ReportInfo(summary, Escape(message));
            }
            catch (FormatException ex)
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
            catch (FormatException ex)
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
            catch (FormatException ex)
            {
                LogFormatException(ex);
            }
        }

        private void LogFormatException(FormatException ex)
        {
            // The exception's own message is escaped too, since it goes through the same
            // format-string logger.
            _activityLogger.LogError("Format Exception: " + Escape(ex.Message));
        }

        // Escaping braces because the activity logger treats messages as format strings
        private static string Escape(string info)
        {
            // For example, "Ticket {5}" becomes "Ticket {{5}}", which string formatting renders
            // back as "Ticket {5}".
            return info.Replace("{", "{{").Replace("}", "}}");
        }
    }
}
