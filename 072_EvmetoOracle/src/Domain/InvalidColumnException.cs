using System;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    /// Provides an exception for invalid column names.
    /// </summary>
    public class InvalidColumnException : Exception
    {
        /// <summary>
        /// Instantiates a new instance of the InvalidColumnException class.
        /// </summary>
        /// <returns>An invalid column exception</returns>
        public InvalidColumnException()
            : base()
        {
        }

        /// <summary>
        /// Instantiates a new instance of the InvalidColumnException class.
        /// </summary>
        /// <param name="message">The message to include in the exception</param>
        /// <returns>An invalid column exception</returns>
        public InvalidColumnException(string message) : base(message)
        {
        }

        /// <summary>
        /// Instantiates a new instance of the InvalidColumnException class.
        /// </summary>
        /// <param name="message">The message to include in the exception</param>
        /// <param name="innerException">An inner exception</param>
        /// <returns>An invalid column exception</returns>
        public InvalidColumnException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
