/*
 * Immutable event data for a report: a severity plus a summary and details, which OpalisLogger
 * passes together to the response's report-event methods.
 */
using System;

namespace Evmeto.DataManipulation.Domain
{
    public class ReportEventArgs :
        EventArgs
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
