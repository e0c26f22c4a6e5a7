/*
 * Carries the failure of a PowerShell call. It holds either the output the failed command
 * produced, in Result, or the exception that caused the failure, as InnerException.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public class PsGatewayException : Exception
    {
        /// <summary>
        /// Set only by the constructor that takes a result; the other two constructors leave it
        /// null.
        /// </summary>
        public ICollection<PSObject> Result { get; private set; }

        public PsGatewayException(string message, ICollection<PSObject> result)
            : base(message)
        {
            Result = result;
        }

        public PsGatewayException(string message, Exception innerException)
            : base(message, innerException)
        {
            Result = null;
        }

        /// <summary>
        /// Result is not read from the serialization data, so a deserialized instance has a null
        /// Result.
        /// </summary>
        protected PsGatewayException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Result = null;
        }
    }
}
