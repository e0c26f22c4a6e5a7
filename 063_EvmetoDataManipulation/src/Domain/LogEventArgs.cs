/*
 * Immutable event data with a severity and a message; Logger builds it with the message already
 * prefixed, and OpalisLogger routes it by severity.
 */
using System;

namespace Evmeto.DataManipulation.Domain
{
    public class LogEventArgs :
        EventArgs
    {
        public LogEventArgs(EventSeverity severity, string message)
        {
            Severity = severity;
            Message = message;
        }

        public EventSeverity Severity { get; private set; }

        public string Message { get; private set; }
    }
}
