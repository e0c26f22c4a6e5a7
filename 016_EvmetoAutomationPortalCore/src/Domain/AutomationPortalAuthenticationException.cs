using System;
using System.Security.Permissions;

namespace Evmeto.AutomationPortal.Core.Domain
{
    /// <summary>
    /// Represents errors encountered during authentication with the Automation Portal.
    /// </summary>   
    [Serializable]
    public sealed class AutomationPortalAuthenticationException : Exception
    {
        /// <summary>
        /// Constructs an <see cref="AutomationPortalAuthenticationException"/> object that describes the error.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The error that is the cause of the current exception, or a null reference</param>
        public AutomationPortalAuthenticationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
