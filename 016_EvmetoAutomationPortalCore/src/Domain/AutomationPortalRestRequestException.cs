using System;

namespace Evmeto.AutomationPortal.Core.Domain
{
    /// <summary>
    /// Represents errors encountered during rest calls to the Automation Portal.
    /// </summary>
    [Serializable]
    public sealed class AutomationPortalRestRequestException : Exception
    {
        /// <summary>
        /// Constructs an <see cref="AutomationPortalRestRequestException"/> object that describes the error.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The error that is the cause of the current exception, or a null reference</param>
        public AutomationPortalRestRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
