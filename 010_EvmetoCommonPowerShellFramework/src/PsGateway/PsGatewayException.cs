using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// Defines an exception that occurs while executing a PowerShell command.
    /// </summary>
    public class PsGatewayException : Exception
    {
        /// <summary>
        /// Gets the result of the command that was executed before failure.
        /// </summary>
        public ICollection<PSObject> Result { get; private set; }

        /// <summary>
        /// Result holds the objects the command returned before its error records were found.
        /// </summary>
        public PsGatewayException(string message, ICollection<PSObject> result)
            : base(message)
        {
            Result = result;
        }

        /// <summary>
        /// No partial result is available when the failure is an exception.
        /// </summary>
        public PsGatewayException(string message, Exception innerException)
            : base(message, innerException)
        {
            Result = null;
        }

        /// <summary>
        /// Result is not serialized, so a deserialized instance always has a null Result.
        /// </summary>
        protected PsGatewayException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Result = null;
        }
    }
}
