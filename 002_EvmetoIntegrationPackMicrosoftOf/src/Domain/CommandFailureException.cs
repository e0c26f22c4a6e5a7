/*
 * Exception type for reporting a failed command, with the usual constructor set, including the
 * protected serialization constructor that rebuilds the exception from serialized data.
 */
using System;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain
{
    public class CommandFailureException : Exception
    {
        public CommandFailureException()
        {
        }

        public CommandFailureException(string message) : base(message)
        {
        }

        public CommandFailureException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected CommandFailureException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
