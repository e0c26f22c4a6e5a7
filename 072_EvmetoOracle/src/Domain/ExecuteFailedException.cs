/*
 * Exception type for a failed command execution, with the three standard constructors: none, a
 * message, and a message plus an inner exception.
 */
using System;
using Evmeto.Oracle;

namespace Evmeto.Oracle.Domain
{
    public class ExecuteFailedException : Exception
    {
        public ExecuteFailedException()
        {
        }

        public ExecuteFailedException(string message)
            : base(message)
        {
        }

        public ExecuteFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
