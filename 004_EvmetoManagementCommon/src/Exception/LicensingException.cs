/*
 * Exception type for licensing failures that can carry an ErrorCode string alongside the message;
 * in the shown code, LicensingExceptionFactory builds each instance that is thrown.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.Management.Common.Exception
{
    public class LicensingException : System.Exception
    {
        public LicensingException()
        {
        }

        public LicensingException(String message)
            : base(message)
        {
        }

        public LicensingException(String message, String errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public LicensingException(String message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        protected LicensingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Set only by the constructor that takes an error code; instances made with the other
        /// constructors report null.
        /// </summary>
        public String ErrorCode { get; private set; }
    }
}
