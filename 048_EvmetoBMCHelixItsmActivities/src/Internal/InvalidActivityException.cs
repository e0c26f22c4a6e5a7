/*
 * Exception type for activity errors, with the standard constructors, including the protected
 * serialization constructor used when instances are deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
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
