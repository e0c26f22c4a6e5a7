/*
 * Process-wide logger, reached through Instance, that turns log and report calls into events and
 * writes nothing itself; subscribers such as OpalisLogger decide where messages go. Each public
 * method raises its event while holding a per-instance lock. Handlers for one call therefore
 * finish before another call on the same instance raises, and they run on the caller's thread.
 * With no subscribers a call does nothing.
 */
using System;
using Evmeto.DataManipulation.Domain;

namespace Evmeto.DataManipulation.Log
{
    public class Logger
    {
        public static Logger Instance { get { return TheLogger; } }

        public event EventHandler<LogEventArgs> OnEventLogged;
        public event EventHandler<ReportEventArgs> OnEventReported;

        readonly object _lock = new object();

        // Explicit static constructor to tell C# compiler not to mark type as beforefieldinit
        static Logger()
        { }
        /// <summary>
        /// A public constructor lets separate instances exist, but Instance only ever returns the
        /// static TheLogger, and only subscribers attached there see its events.
        /// </summary>
        public Logger()
        { }

        static readonly Logger TheLogger = new Logger();

        public void LogError(string message)
        {
            lock (_lock)
                OnEventLoggedRaised(CreateLogEventArgs(EventSeverity.Error, message));
        }

        public void LogWarning(string message)
        {
            lock (_lock)
                OnEventLoggedRaised(CreateLogEventArgs(EventSeverity.Warning, message));
        }

        public void LogInfo(string message)
        {
            lock (_lock)
                OnEventLoggedRaised(CreateLogEventArgs(EventSeverity.Info, message));
        }

        public void ReportError(string summary, string details)
        {
            lock (_lock)
                OnEventReportedRaised(new ReportEventArgs(EventSeverity.Error, summary, details));
        }

        public void ReportWarning(string summary, string details)
        {
            lock (_lock)
                OnEventReportedRaised(new ReportEventArgs(EventSeverity.Warning, summary, details));
        }

        public void ReportInfo(string summary, string details)
        {
            lock (_lock)
                OnEventReportedRaised(new ReportEventArgs(EventSeverity.Info, summary, details));
        }

        static LogEventArgs CreateLogEventArgs(EventSeverity severity, string message) =>
            new LogEventArgs(severity, FormatMessage(message));

        /// <summary>
        /// Log messages get a fixed prefix: LogInfo("done") raises "HttpMessaging : done". Report
        /// summaries and details pass through unprefixed.
        /// </summary>
        static string FormatMessage(string message) =>
            $"HttpMessaging : {message}";

        void OnEventLoggedRaised(LogEventArgs e) =>
            OnEventLogged?.Invoke(this, e);

        void OnEventReportedRaised(ReportEventArgs e) =>
            OnEventReported?.Invoke(this, e);
    }
}
