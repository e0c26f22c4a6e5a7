/*
 * Exception type for a command that fails while it runs; it only passes its message and inner
 * exception to `System.Exception`.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception
{
    public class CommandFailureException : System.Exception
    {
        public CommandFailureException()
        { }

        public CommandFailureException(string message)
            : base(message)
        { }

        public CommandFailureException(string message, System.Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Serialization constructor, needed so the exception can be deserialized.
        /// </summary>
        protected CommandFailureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
