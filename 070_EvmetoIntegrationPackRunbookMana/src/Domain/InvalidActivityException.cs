/*
 * Defines the exception that reports invalid activity input or configuration, with the usual
 * constructor set. This includes the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public class InvalidActivityException : Exception
    {
        public InvalidActivityException()
        {
        }

        public InvalidActivityException(string message)
            : base(message)
        {
        }

        public InvalidActivityException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the runtime rebuild the exception from serialized data.
        /// </summary>
        protected InvalidActivityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
