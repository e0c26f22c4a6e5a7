using System;

using EnsureThat;

using Flurl.Http;

namespace Evmeto.Slack.Models
{
    /// <summary>
    ///     Represents errors which occur when Slack rate limits (<c>429</c>) are exceeded.
    /// </summary>
    public sealed class RateLimitException : Exception
    {
        #region Constructors
        /// <summary>
        ///     Initializes a new instance of the <see cref="RateLimitException"/> class with a specified error message
        ///     and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public RateLimitException(FlurlHttpException innerException)
            : this(innerException.Message)
        {
            // The chained constructor has already read innerException.Message, so a null argument
            // fails there first and this check is never the one that throws.
            Ensure.Any.IsNotNull(innerException, nameof(innerException));

            // Call is assumed non-null here. Response is null when the request never got a reply,
            // and that case falls through to the generic message.
            var response = innerException.Call.Response;

            if (response != null && response.Headers.TryGetFirst("Retry-After", out var header))
            {
                // Only whole seconds are accepted. A non-numeric value, such as an HTTP date,
                // leaves RetryAfter null.
                var retryAfter = int.TryParse(header, out int parsedValue)
                    ? parsedValue
                    : (int?)null;
                
                RetryAfter = retryAfter;

                // When the header could not be parsed, RetryAfter is null, so the message reads
                // "after  second(s)".
                Message = $"You have exceeded Slack's rate limits for you Web API Tier. You can retry after {RetryAfter} second(s).";
            }
            else
            {
                // Covers both a missing response and a missing Retry-After header; RetryAfter
                // stays null.
                Message = "You have exceeded Slack's rate limits for you Web API Tier. You can retry after a short break";
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RateLimitException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public RateLimitException(string message)
            : base(message)
        {
            Message = message;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RateLimitException"/> class with a specified error message
        ///     and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public RateLimitException(string message, Exception innerException)
            : base(message, innerException)
        {
            Message = message;
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        ///     The amount of time in seconds your application should wait before sending another request.
        /// </summary>
        public int? RetryAfter { get; }

        /// <inheritdoc/>
        public override string Message { get; }
        #endregion Properties
    }
}
