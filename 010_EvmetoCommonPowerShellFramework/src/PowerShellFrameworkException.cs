/*
 * Exception type for errors found by the framework itself, such as invalid settings. The protected
 * constructor lets the runtime rebuild it during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.Common.PowerShellFramework
{
    public class PowerShellFrameworkException : Exception
    {
        public PowerShellFrameworkException(string message) : base(message)
        {
        }

        public PowerShellFrameworkException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected PowerShellFrameworkException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
