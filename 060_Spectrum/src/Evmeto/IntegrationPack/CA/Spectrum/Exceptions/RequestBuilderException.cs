/*
 * Separate exception type with the standard four constructors; the protected SerializationInfo
 * constructor lets the runtime rebuild it during deserialization, and the inner-exception one
 * keeps the original cause.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.CA.Spectrum.Exceptions
{
    public class RequestBuilderException : Exception
    {
        public RequestBuilderException()
        {
        }

        public RequestBuilderException(string message) : base(message)
        {
        }

        public RequestBuilderException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected RequestBuilderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
