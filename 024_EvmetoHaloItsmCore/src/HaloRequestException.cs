/*
 * Signals a failed request as an exception with an optional message; the info/context constructor
 * rebuilds it during runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.HaloItsm.Core
{
    [Serializable]
    public sealed class HaloRequestException : Exception
    {
        public HaloRequestException()
        {
        }

        public HaloRequestException(string message) : base(message)
        {
        }

        public HaloRequestException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
