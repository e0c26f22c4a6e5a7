using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.ServiceNow.Exceptions
{
    /// <summary>
    /// Exception type that marks a failure of the work itself, such as a call the server refused,
    /// rather than an error in the activity's inputs.
    /// </summary>
    public class ActivityFailedException : Exception
    {
        public ActivityFailedException()
        {
        }

        public ActivityFailedException(string message) : base(message)
        {
        }

        public ActivityFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, kept so the exception can cross a serialization boundary.
        /// </summary>
        protected ActivityFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
