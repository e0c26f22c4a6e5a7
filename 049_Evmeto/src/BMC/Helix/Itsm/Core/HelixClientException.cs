using System;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents an exception that occurs when a domain-specific client encounters a fatal error
    /// that is not transient. For transient errors, a <see cref="System.Net.Http.HttpRequestException"/>
    /// is raised instead.
    /// </summary>
    public sealed class HelixClientException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HelixClientException"/> class.
        /// </summary>
        public HelixClientException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HelixClientException"/> class with a
        /// specified error message.
        /// </summary>
        /// <param name="message">
        /// The message that describes the error.
        /// </param>
        public HelixClientException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HelixClientException"/> class with a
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
        public HelixClientException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
