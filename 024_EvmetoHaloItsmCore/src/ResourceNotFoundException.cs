/*
 * Signals that a requested resource could not be found, optionally wrapping the underlying
 * exception; the info/context constructor rebuilds it during runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.HaloItsm.Core
{
    [Serializable]
    public sealed class ResourceNotFoundException : Exception
    {
        public ResourceNotFoundException()
        {
        }

        public ResourceNotFoundException(string message): base(message)
        {
        }

        public ResourceNotFoundException(string message, Exception innerException): base(message, innerException)
        {
        }

        public ResourceNotFoundException(SerializationInfo info, StreamingContext context): base(info, context)
        {
        }
    }
}
