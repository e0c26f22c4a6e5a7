using System;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    /// Raised when a supplied value cannot be used, for example a null for a column that disallows
    /// NULL or an input that fails to set.
    /// </summary>
    public class InvalidParameterValueException : Exception
    {
        /// <summary>
        /// Instantiates a new instance of the InvalidParameterValueException class.
        /// </summary>
        /// <returns>An invalid parameter value exception</returns>
        public InvalidParameterValueException()
            : base()
        {
           
        }

        /// <summary>
        /// Instantiates a new instance of the InvalidParameterValueException class.
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <returns>An invalid parameter value exception</returns>
        public InvalidParameterValueException(string message) : base(message)
        {
           
        }

        /// <summary>
        /// Instantiates a new instance of the InvalidParameterValueException class.
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <param name="innerException">An inner exception</param>
        /// <returns>An invalid parameter value exception</returns>
        public InvalidParameterValueException(string message, Exception innerException) : base(message, innerException)
        {
           
        }
    }
}
