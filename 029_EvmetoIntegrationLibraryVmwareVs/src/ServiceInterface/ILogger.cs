namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    /// <summary>
    /// Logger interface used for any logging or reporting of execution status.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logs an informative message.
        /// </summary>
        /// <param name="message">Information string that should be logged.</param>
        /// <param name="arguments">Format arguments.</param>
        void LogInfo(string message, params object[] arguments);

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="message">Warning message that should be logged.</param>
        /// <param name="arguments">Format arguments.</param>
        void LogWarning(string message, params object[] arguments);

        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">Error message that should be logged.</param>
        /// <param name="arguments">Format arguments.</param>
        void LogError(string message, params object[] arguments);

        /// <summary>
        /// Reports an informative message.
        /// </summary>
        /// <param name="summary">A summary of the report. Comparable to the Subject of an email.</param>
        /// <param name="message">The informative message.</param>
        /// <param name="arguments">Format arguments.</param>
        void ReportInfo(string summary, string message, params object[] arguments);

        /// <summary>
        /// Reports a warning message.
        /// </summary>
        /// <param name="summary">A summary of the report. Comparable to the Subject of an email.</param>
        /// <param name="message">The warning message.</param>
        /// <param name="arguments">Format arguments.</param>
        void ReportWarning(string summary, string message, params object[] arguments);

        /// <summary>
        /// Reports an error message.
        /// </summary>
        /// <param name="summary">A summary of the report. Comparable to the Subject of an email.</param>
        /// <param name="message">The error message.</param>
        /// <param name="arguments">Format arguments.</param>
        void ReportError(string summary, string message, params object[] arguments);
    }
}
