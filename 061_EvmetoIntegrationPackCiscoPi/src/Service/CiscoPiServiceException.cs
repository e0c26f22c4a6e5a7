/*
 * Exception used by the service layer for a missing configuration file and for JSON parse
 * failures; it offers the usual constructor set, including the protected serialization constructor
 * required by [Serializable].
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Cisco.Pi.Service
{
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [Serializable]
    public class CiscoPiServiceException : Exception
    {
        public CiscoPiServiceException()
        {
        }

        public CiscoPiServiceException(string message): base(message)
        {
        }

        public CiscoPiServiceException(string message, Exception inner) : base(message, inner)
        {
        }

        protected CiscoPiServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
