/*
 * Declares an exception type whose constructors only pass a message, inner exception or serialized
 * state to Exception, adding no fields.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.SqlServer.Domain
{
    public class ActivityInputException : Exception
    {
        public ActivityInputException()
        {
        }

        public ActivityInputException(string message)
            : base(message)
        {
        }

        public ActivityInputException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data and is protected so derived types can chain
        /// to it.
        /// </summary>
        protected ActivityInputException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
