namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    /// <summary>
    /// Discards logging and reporting events. This class cannot be inherited.
    /// </summary>
    public class NullLogger : IActivityLogger
    {
        /// <summary>
        /// A shareable instance of the logger designed to reduce garbage collections.
        /// </summary>
        public static readonly IActivityLogger Instance = new NullLogger();

        /// <summary>
        /// The private constructor makes Instance the only instance. Types other than nested ones
        /// cannot derive from this class, because a derived constructor cannot reach it. Every
        /// member discards its arguments, including nulls, and never throws.
        /// </summary>
        private NullLogger() { }

        /// <summary>
        /// Logs an informational message to the Runbook Log.
        /// </summary>
        /// <param name="message">
        /// An Information-level message to write to the the activity's log.
        /// </param>
        public void LogInfo(string message)
        {
        }

        /// <summary>
        /// Logs a warning message to the Runbook Log.
        /// </summary>
        /// <param name="message">
        /// A Warning-level message to write to the the activity's log.
        /// </param>
        public void LogWarning(string message)
        {
        }

        /// <summary>
        /// Logs an error message to the Runbook Log.
        /// </summary>
        /// <param name="message">
        /// An Error-level message to write to the the activity's log.
        /// </param>
        public void LogError(string message)
        {
        }

        /// <summary>
        /// Logs an informational message to the Runbook Log
        /// and writes an informational message to the activity's Runbook Job reporting stream.
        /// </summary>
        /// <param name="summary">
        /// The informational message to write to the the activity's Runbook Job reporting stream.
        /// </param>
        /// <param name="message">
        /// The informational message to write to the the activity's Runbook Log.
        /// </param>
        public void ReportInfo(string summary, string message)
        {
        }

        /// <summary>
        /// Logs an warning message to the Runbook Log
        /// and writes an warning message to the activity's Runbook Job reporting stream.
        /// </summary>
        /// <param name="summary">
        /// The warning message to write to the the activity's Runbook Job reporting stream.
        /// </param>
        /// <param name="message">
        /// The warning message to write to the the activity's Runbook Log.
        /// </param>
        public void ReportWarning(string summary, string message)
        {
        }

        /// <summary>
        /// Logs an error message to the Runbook Log
        /// and writes an error message to the activity's Runbook Job reporting stream.
        /// </summary>
        /// <param name="summary">
        /// The error message to write to the the activity's Runbook Job reporting stream.
        /// </param>
        /// <param name="message">
        /// The error message to write to the the activity's Runbook Log.
        /// </param>
        public void ReportError(string summary, string message)
        {
        }
    }
}
