namespace Evmeto.NetworkMessaging
{
    /// <summary>
    /// Represents the severity of custom events
    /// </summary>
    public enum EventSeverity
    {
        /// <summary>
        /// Specifies an error event
        /// </summary>
        Error,
        /// <summary>
        /// Specifies a warning event
        /// </summary>
        Warning,
        /// <summary>
        /// Specifies an informational event
        /// </summary>
        Info
    }
}
