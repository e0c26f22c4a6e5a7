/*
 * Carries the severity, summary and details of one report to OnEventReported handlers. Logger adds
 * no prefix to these, unlike log messages.
 */
using System;

namespace Evmeto.NetworkMessaging
{
    public class ReportEventArgs : EventArgs
    {
        public ReportEventArgs(EventSeverity severity, string summary, string details)
        {
            Severity = severity;
            Summary = summary;
            Details = details;
        }

        public EventSeverity Severity { get; private set; }
        public string Summary { get; private set; }
        public string Details { get; private set; }
    }
}
