using System;

using Flurl.Http;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents errors which occur when the request made to Slack failed; for example due to a missing parameter.
    /// </summary>
    public sealed class RequestFailedException : Exception
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RequestFailedException"/> class with a specified error message
        ///     and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public RequestFailedException(FlurlHttpException innerException)
            : this(innerException.Message)
        {
            // The message is copied from the Flurl exception, but the exception is not kept as
            // InnerException. StatusCode is null when the call received no response.
            StatusCode = innerException.StatusCode;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RequestFailedException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public RequestFailedException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RequestFailedException"/> class with a specified error message
        ///     and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public RequestFailedException(string message, Exception innerException)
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
