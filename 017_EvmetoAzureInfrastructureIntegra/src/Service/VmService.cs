using Azure.ResourceManager;
using Azure.ResourceManager.Resources;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public partial class VmService : ServiceBase, IVmService
    {
        /// <summary>
        /// Accepts the concrete AzureService, which is passed to the base as its interface.
        /// </summary>
        public VmService(ArmClient armClient, SubscriptionResource subscription, AzureService azureService)
            : base(armClient, subscription, azureService) { }
    }
}
