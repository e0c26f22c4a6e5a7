using System;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain
{
    /// <summary>
    /// Raised by the pack's own rules (inputs, filters, configuration), apart from the service's
    /// VropsServiceException.
    /// </summary>
    public class VropsDomainException : ApplicationException
    {
        public VropsDomainException(string message) : base(message)
        {
        }

        public VropsDomainException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
