/*
 * Defines the library's service-level exception on ApplicationException, with the three public
 * constructors plus the protected serialization constructor that lets a [Serializable] exception
 * be rebuilt from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.Azure.Infrastructure.Integration.Exceptions
{
    [Serializable]
    public class AzureServiceException : ApplicationException
    {
        public AzureServiceException() { }

        public AzureServiceException(string message) : base(message) { }

        public AzureServiceException(string message, Exception innerException) : base(message, innerException) { }

        protected AzureServiceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
