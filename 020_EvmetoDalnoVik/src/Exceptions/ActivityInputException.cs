/*
 * Exception for invalid activity input, with the standard constructor set. The protected
 * constructor rebuilds an instance from SerializationInfo during runtime deserialization.
 * ExceptionFactory.NoUpdateParameter creates it.
 */
using System;

using System.Runtime.Serialization;

namespace Evmeto.DalnoVik.Exceptions
{
    public class ActivityInputException : Exception
    {
        public ActivityInputException()
        {
        }

        public ActivityInputException(string message)
        : base(message)
        {
        }

        public ActivityInputException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        protected ActivityInputException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
