using System;

using Flurl.Http;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents errors which occur when the client connection to Slack is invalid (incorrect or missing token).
    /// </summary>
    public sealed class InvalidConnectionException : Exception
    {
        #region Constructors
        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidConnectionException"/> class with a specified error message
        ///     and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public InvalidConnectionException(FlurlHttpException innerException)
            : this(innerException.Message)
        {
            // Runs after the message-only constructor, so Message comes from the Flurl exception.
            // InnerException is not set, and StatusCode stays null when no response came back. A
            // null argument fails while reading Message, before this line.
            StatusCode = innerException.StatusCode;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidConnectionException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public InvalidConnectionException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidConnectionException"/> class with a specified error message
        ///     and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public InvalidConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Gets an HTTP error code associated with the exception.
        /// </summary>
        public int? StatusCode { get; }
        #endregion Properties
    }
}
