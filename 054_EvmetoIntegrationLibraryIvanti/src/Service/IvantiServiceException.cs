/*
 * Exception type that the service and the value mappers throw for their own failures. The
 * [Serializable] attribute and the protected serialization constructor let it pass through binary
 * serialization. The inner-exception overload keeps the root cause when the mappers rewrap errors.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationLibrary.Ivanti.Service
{
    [Serializable]
    public class IvantiServiceException : Exception
    {
        public IvantiServiceException()
        {
        }

        public IvantiServiceException(string message)
            : base(message)
        {
        }

        protected IvantiServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public IvantiServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
