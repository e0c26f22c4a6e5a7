/*
 * Exception for Ivanti domain errors, deriving from ApplicationException, with constructors for a
 * message and an optional inner exception.
 */
using System;

namespace Evmeto.IntegrationPack.Ivanti.Domain
{
    public class IvantiDomainException : ApplicationException
    {
        public IvantiDomainException(string message) : base(message)
        {
        }

        public IvantiDomainException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
