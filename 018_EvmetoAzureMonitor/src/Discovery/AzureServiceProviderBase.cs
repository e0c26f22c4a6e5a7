/*
 * Holds the Azure service for derived providers; a null service throws the exception from
 * ExceptionFactory.AzureServiceInitializationEx, so Service is never null after construction.
 */
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;
using Evmeto.Azure.Monitor.Exceptions;

namespace Evmeto.Azure.Monitor.Discovery
{
    public abstract class AzureServiceProviderBase
    {
        protected AzureServiceProviderBase(AzureService service)
        {
            Service = service ?? throw ExceptionFactory.AzureServiceInitializationEx();
        }

        protected IAzureService Service { get; }
    }
}
