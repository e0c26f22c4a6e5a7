/*
 * Exception type for the discovery namespace, with the usual constructor set: none, message, or
 * message plus inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationModule.Discovery
{
    [Serializable()]
    public class DiscoveryException : Exception
    {
        public DiscoveryException()
        {
        }

        public DiscoveryException(string message)
            : base(message)
        {
        }

        public DiscoveryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when a serialized instance is read back, which goes with the Serializable attribute
        /// on the class.
        /// </summary>
        protected DiscoveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
