/*
 * Gathers the configuration and the deployment, resource, subscription and VM services in one
 * object; IResourceService and IVmService point back to it.
 */
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Interface
{
    public interface IAzureService
    {
        AzureServiceConfig Config { get; }
        IDeploymentService DeploymentService { get; }
        IResourceService ResourceService { get; }
        ISubscriptionService SubscriptionService { get; }
        IVmService VmService { get; }
    }
}
