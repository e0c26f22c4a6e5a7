/*
 * Application exception type carrying a message and, optionally, the exception that caused it.
 */
using System;

namespace Evmeto.SqlServer.Domain
{
    public class ColumnNotFoundException : ApplicationException
    {
        /// <summary>
        /// Wraps a lower-level failure, keeping it as InnerException.
        /// </summary>
        public ColumnNotFoundException(string message, Exception innerException)
            : base(message, innerException) { }

        public ColumnNotFoundException(string message) : base(message) { }
    }
}
