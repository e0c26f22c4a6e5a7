using System;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    /// Provides an exception for failures reading procedure information.
    /// </summary>
    public class ProcedureInfoException : Exception
    {
        /// <summary>
        /// Instantiates a new instance of the ProcedureInfoException class.
        /// </summary>
        /// <returns>A procedure info exception</returns>
        public ProcedureInfoException()
            : base()
        {
        }

        /// <summary>
        /// Instantiates a new instance of the ProcedureInfoException class.
        /// </summary>
        /// <param name="message">The message to include in the exception</param>
        /// <returns>A procedure info exception</returns>
        public ProcedureInfoException(string message) : base(message)
        {
        }

        /// <summary>
        /// Instantiates a new instance of the ProcedureInfoException class.
        /// </summary>
        /// <param name="message">The message to include in the exception</param>
        /// <param name="innerException">An inner exception</param>
        /// <returns>A procedure info exception</returns>
        public ProcedureInfoException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
