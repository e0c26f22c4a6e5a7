namespace Evmeto.NetworkMessaging
{
    /// <summary>
    /// Default values to use when sending or receiving requests unless overridden in the configuration
    /// </summary>
    public static class Defaults
    {
        /// <summary>
        /// Defines the default date/time format
        /// </summary>
        public const string DateTimeFormat = "MM/dd/yyyy hh:mm:ss tt";

        /// <summary>
        /// Defines the prefix indicating a SMA/System Center Orchestrator variable
        /// </summary>
        public const string VariablePrefix = "$";

        /// <summary>
        /// Defines the default message encoding to use
        /// </summary>
        public const string MessageEncoding = "iso-8859-1";

        /// <summary>
        /// Defines the default media type
        /// </summary>
        public const string MediaType = "text/xml";

        /// <summary>
        /// Defines the default content type
        /// </summary>
        public const string ContentType = "text/xml";
    }
}
