using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Common.Data
{
    /// <summary>
    /// Represents an exception that may be safely ignored by the integration pack. This exception
    /// is thrown when the underlying runbook reports that is has been stopped.
    /// </summary>
    public class RunbookException : Exception
    {
        public RunbookException()
        { }

        public RunbookException(String message) : base(message)
        { }

        public RunbookException(String message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Needed so the exception can be rebuilt when it is deserialized across a serialization or
        /// remoting boundary.
        /// </summary>
        protected RunbookException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
