/*
 * Defines two sealed exception types with the same shape: each derives directly from
 * System.Exception and passes every constructor argument unchanged to the base class, so callers
 * can tell request-state failures from attachment failures by type alone.
 */
namespace Evmeto.AutomationPortal.Internal
{
    [System.Serializable]
    public sealed class InvalidRequestStateException : System.Exception
    {
        public InvalidRequestStateException() { }
        public InvalidRequestStateException(string message) : base(message) { }
        public InvalidRequestStateException(string message, System.Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Formatter-based deserialization calls this constructor to rebuild the exception, so
        /// without it a Serializable instance cannot be deserialized.
        /// </summary>
        public InvalidRequestStateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [System.Serializable]
    public sealed class InvalidFileAttachmentException : System.Exception
    {
        public InvalidFileAttachmentException() { }
        public InvalidFileAttachmentException(string message) : base(message) { }
        public InvalidFileAttachmentException(string message, System.Exception innerException) : base(message, innerException) { }
        public InvalidFileAttachmentException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
