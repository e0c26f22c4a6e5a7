using System;

namespace Evmeto.IntegrationPack.SolarWinds
{
    /// <summary>
    /// Derives from ApplicationException and adds no state of its own. Both constructors just
    /// forward to the base, so the message and any inner exception reach Orchestrator's exception
    /// handling as given.
    /// </summary>
    public class SolarWindsDomainException : System.ApplicationException
    {
        /// <summary>
        /// Constructs an ApplicationException object.
        /// </summary>
        /// <param name="message">Message to be sent to the Orchestrator exception handling.</param>

        public SolarWindsDomainException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs an ApplicationException object.
        /// </summary>
        /// <param name="message">Message to be sent to the Orchestrator exception handling.</param>
        /// <param name="innerException">Exception to be thrown back to the Orchestrator Exception handling.</param>

        public SolarWindsDomainException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
