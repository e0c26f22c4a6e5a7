/*
 * Carries the severity and message text of one log entry to OnEventLogged handlers. Both values
 * are set only in the constructor.
 */
using System;

namespace Evmeto.NetworkMessaging
{
    public class LogEventArgs : EventArgs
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
