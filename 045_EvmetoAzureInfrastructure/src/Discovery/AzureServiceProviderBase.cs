/*
 * Holds the IAzureService shared by providers and fails at construction if it is null, so derived
 * members never need a null check.
 */
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public abstract class AzureServiceProviderBase
    {
        protected AzureServiceProviderBase(IAzureService service)
        {
            Service = service ?? throw ExceptionFactory.AzureServiceInitializationEx();
        }

        protected IAzureService Service { get; }
    }
}
