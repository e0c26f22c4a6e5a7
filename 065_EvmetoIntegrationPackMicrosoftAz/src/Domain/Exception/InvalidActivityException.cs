/*
 * Exception type for an activity that was set up or used incorrectly; the exception factory and
 * the publisher throw it.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception
{
    public class InvalidActivityException : System.Exception
    {
        public InvalidActivityException()
        { }

        public InvalidActivityException(string message)
            : base(message)
        { }

        public InvalidActivityException(string message, System.Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Serialization constructor, needed so the exception can be deserialized.
        /// </summary>
        protected InvalidActivityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
