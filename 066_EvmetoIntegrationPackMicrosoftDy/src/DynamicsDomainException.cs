/*
 * Exception for this pack's domain errors, derived from ApplicationException, carrying a message
 * alone or a message with its inner cause.
 */
using System;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics
{
    public class DynamicsDomainException : System.ApplicationException
    {
        public DynamicsDomainException(string message) : base(message)
        {
        }

        public DynamicsDomainException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
