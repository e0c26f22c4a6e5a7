/*
 * Exception type raised for Autotask activity errors such as invalid commands, missing inputs and
 * out-of-range values.
 */
using System;

namespace Evmeto.IntegrationPack.Autotask.Domain
{
    public class AutotaskDomainException : ApplicationException
    {
        public AutotaskDomainException(string message) : base(message)
        {
            
        }

        public AutotaskDomainException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
