/*
 * Exception the helpers throw for invalid activity input; it offers the four standard
 * constructors, the protected one serving deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.TextManipulation.Helpers
{
    public class InvalidActivityException : Exception
    {
        public InvalidActivityException()
        {
        }

        public InvalidActivityException(string message) : base(message)
        {
        }

        public InvalidActivityException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InvalidActivityException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
