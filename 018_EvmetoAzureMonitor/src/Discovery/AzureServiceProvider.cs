/*
 * Lists the resource types known to the wrapped service's resource service, casting each entry to
 * string; the base class holds the service.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Monitor.Discovery
{
    public class AzureServiceProvider : AzureServiceProviderBase, IAzureServiceProvider
    {
        public AzureServiceProvider(AzureService service) : base(service)
        {
        }

        public IEnumerable<string> GetResourceTypes() => Service.ResourceService.ResourceTypes.Select(rt => (string)rt);
    }
}
