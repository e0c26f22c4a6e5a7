using System;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    /// Exception type for failed or invalid database connections; it adds no members of its own.
    /// </summary>
    public class InvalidConnectionException : Exception
    {
        /// <summary>
        /// Instantiates a new instance of the InvalidConnectionException class.
        /// </summary>
        /// <returns>An invalid connection exception</returns>
        public InvalidConnectionException()
            : base()
        {
           
        }

        /// <summary>
        /// Instantiates a new instance of the InvalidConnectionException class.
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <returns>An invalid connection exception</returns>
        public InvalidConnectionException(string message) : base(message)
        {
           
        }

        /// <summary>
        /// Instantiates a new instance of the InvalidConnectionException class.
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <param name="innerException">An inner exception</param>
        /// <returns>An invalid a connection exception</returns>
        public InvalidConnectionException(string message, Exception innerException) : base(message, innerException)
        {
           
        }
    }
}
