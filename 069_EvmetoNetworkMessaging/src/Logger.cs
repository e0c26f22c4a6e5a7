/*
 * Provides a shared logger that passes messages to subscribers through two events. Short log lines
 * get a fixed prefix, while reports with a summary and details pass through unchanged. Each public
 * method takes the same lock before raising its event, so handlers run one call at a time,
 * synchronously on the caller's thread. With no subscribers, messages are dropped.
 */
using System;

namespace Evmeto.NetworkMessaging
{
    public class Logger
    {
        /// <summary>
        /// This lock is shared by all six public methods. Monitor locks are reentrant, so a handler
        /// that logs again on the same thread does not deadlock.
        /// </summary>
        private readonly object _lock = new object();

        public static Logger Instance
        {
            get
            {
                return TheLogger;
            }
        }

        public event EventHandler<LogEventArgs> OnEventLogged;

        public event EventHandler<ReportEventArgs> OnEventReported;

        public void LogError(string message)
        {
            lock (_lock)
            {
                OnEventLoggedRaised(CreateLogEventArgs(EventSeverity.Error, message));
            }
        }

        public void LogWarning(string message)
        {
            lock (_lock)
            {
                OnEventLoggedRaised(CreateLogEventArgs(EventSeverity.Warning, message));
            }
        }

        public void LogInfo(string message)
        {
            lock (_lock)
            {
                OnEventLoggedRaised(CreateLogEventArgs(EventSeverity.Info, message));
            }
        }

        public void ReportError(string summary, string details)
        {
            lock (_lock)
            {
                OnEventReportedRaised(new ReportEventArgs(EventSeverity.Error, summary, details));
            }
        }

        public void ReportWarning(string summary, string details)
        {
            lock (_lock)
            {
                OnEventReportedRaised(new ReportEventArgs(EventSeverity.Warning, summary, details));
            }
        }

        public void ReportInfo(string summary, string details)
        {
            lock (_lock)
            {
                OnEventReportedRaised(new ReportEventArgs(EventSeverity.Info, summary, details));
            }
        }

        /// <summary>
        /// Created once, when the type is initialized, and returned by Instance. The implicit
        /// public constructor can still create other loggers, each with its own lock and events.
        /// </summary>
        private static readonly Logger TheLogger = new Logger();

        private static LogEventArgs CreateLogEventArgs(EventSeverity severity, string message)
        {
            return new LogEventArgs(severity, FormatMessage(message));
        }

        /// <summary>
        /// For example, "Loading query template" becomes "HTTP Applications : Loading query
        /// template".
        /// </summary>
        private static string FormatMessage(string message)
        {
            return string.Format("HTTP Applications : {0}", message);
        }

        private void OnEventLoggedRaised(LogEventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot lead to invoking null.
            EventHandler<LogEventArgs> handler = OnEventLogged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnEventReportedRaised(ReportEventArgs e)
        {
            EventHandler<ReportEventArgs> handler = OnEventReported;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
