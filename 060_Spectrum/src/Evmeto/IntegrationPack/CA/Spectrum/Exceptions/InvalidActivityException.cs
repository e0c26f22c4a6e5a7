/*
 * Exception type that ExceptionFactory builds for invalid activity input, with the usual
 * constructor set, including the protected serialization constructor and one that keeps an inner
 * cause.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.CA.Spectrum.Exceptions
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
