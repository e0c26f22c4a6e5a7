using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.ServiceNow.Exceptions
{
    /// <summary>
    /// A call to a ServiceNow web service that failed or gave no usable answer.
    /// </summary>
    public class ServiceNowWebException : Exception
    {
        public ServiceNowWebException()
        {
        }

        public ServiceNowWebException(string message) : base(message)
        {
        }

        public ServiceNowWebException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, kept so the exception can cross a serialization boundary.
        /// </summary>
        protected ServiceNowWebException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
