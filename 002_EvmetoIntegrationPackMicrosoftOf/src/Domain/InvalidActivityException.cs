/*
 * Exception type for invalid activity input or configuration, with the standard constructor set,
 * including the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain
{
    public class InvalidActivityException : Exception
    {
        public InvalidActivityException() { }

        public InvalidActivityException(string message) : base(message) { }

        public InvalidActivityException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Used when an instance of the exception is deserialized.
        /// </summary>
        protected InvalidActivityException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
