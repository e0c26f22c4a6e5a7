using System;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents an exception that occurs when an unsupported field is
    /// access via a strongly-typed property.
    /// </summary>
    public sealed class FieldNotSupportedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldNotSupportedException"/> class.
        /// </summary>
        public FieldNotSupportedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldNotSupportedException"/> class with a
        /// specified error message.
        /// </summary>
        /// <param name="message">
        /// The message that describes the error.
        /// </param>
        public FieldNotSupportedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldNotSupportedException"/> class with a
        /// specified error message and a reference to the inner exception that is the cause
        /// of this exception.
        /// </summary>
        /// <param name="message">
        /// The error message that explains the reason for the exception.
        /// </param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception. If the
        /// <paramref name="innerException" /> parameter is not <c>null</c>, the current exception
        /// is raised in a catch block that handles the inner exception.
        /// </param>
        public FieldNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
