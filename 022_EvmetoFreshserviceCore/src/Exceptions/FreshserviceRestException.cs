/*
 * Custom exception deriving from ApplicationException, offering the three standard constructor
 * shapes: none, message only, or message with cause.
 */
using System;

namespace Evmeto.Freshservice.Core.Exceptions
{
    public class FreshserviceRestException : ApplicationException
    {
        public FreshserviceRestException()
        {
        }

        public FreshserviceRestException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException so callers can still inspect it.
        /// </summary>
        public FreshserviceRestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
