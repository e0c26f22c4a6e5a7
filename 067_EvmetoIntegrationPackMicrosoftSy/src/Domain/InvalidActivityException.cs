/*
 * Signals invalid activity configuration or input. ExceptionFactory returns it for all but one of
 * its cases, and ActivityCommand.Execute rewraps it as a CommandFailureException with the command
 * name in front.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain
{
    public class InvalidActivityException:Exception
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
