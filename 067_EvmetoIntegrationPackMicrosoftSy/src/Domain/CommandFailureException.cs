/*
 * Wraps any exception that escapes a command's Execute. Its message is "<Name> failure. <inner
 * message>", with the original exception kept as InnerException; PsCmdInfo also throws it
 * directly.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain
{
    public class CommandFailureException:Exception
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

        protected CommandFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
