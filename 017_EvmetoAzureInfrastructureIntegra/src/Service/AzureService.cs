/*
 * Lazily builds one Azure Resource Manager client and four services that share it. Nothing
 * connects in the constructor. The first read of a service property whose field is still null runs
 * Initialize. Initialize makes a client-secret credential from the config and an ArmClient aimed
 * at AlertServiceBase.AzureManagementUrl. It then resolves the subscription and creates all four
 * services together, each with the same client, the same subscription and this AzureService.
 */
using System.Net.NetworkInformation;
using Azure.Identity;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;
using Azure.ResourceManager;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public class AzureService : IAzureService
    {
        private IDeploymentService _deploymentService;
        private IResourceService _resourceService;
        private ISubscriptionService _subscriptionService;
        private IVmService _vmService;

        private ArmClient _armClient;

        /// <summary>
        /// Only stores the config; the credentials are not used until a service is first requested.
        /// </summary>
        public AzureService(AzureServiceConfig config)
        {
            Config = config;
        }

        private void Initialize(AzureServiceConfig config)
        {
            var creds = new ClientSecretCredential(
                config.TenantId,
                config.ClientId,
                config.ClientSecret);
            _armClient = new ArmClient(creds, null, new ArmClientOptions
            {
                Environment = new ArmEnvironment(new System.Uri(AlertServiceBase.AzureManagementUrl), "https://management.azure.com")
            });
            CreateServices(_armClient);
        }

        private void CreateServices(ArmClient armClient)
        {
            // Uses the SubscriptionId from the config, or the credential's default subscription when
            // none is set.
            var sub = string.IsNullOrEmpty(Config.SubscriptionId)
                ? armClient.GetDefaultSubscription()
                : armClient.GetSubscriptions().Get(Config.SubscriptionId).Value;

            _deploymentService = new DeploymentService(armClient, sub, this);
            _resourceService = new ResourceService(armClient, sub, this);
            _subscriptionService = new SubscriptionService(armClient, sub, this);
            _vmService = new VmService(armClient, sub, this);
        }

        public AzureServiceConfig Config { get; }
        public IDeploymentService DeploymentService => GetService(ref _deploymentService);
        public IResourceService ResourceService => GetService(ref _resourceService);
        public ISubscriptionService SubscriptionService => GetService(ref _subscriptionService);
        public IVmService VmService => GetService(ref _vmService);

        /// <summary>
        /// The field is passed by ref, so after Initialize fills the fields through CreateServices,
        /// the caller's field is read again and the new instance is returned; once the field is
        /// set, later reads skip Initialize.
        /// </summary>
        T GetService<T>(ref T service)
        {
            if (service == null)
            {
                Initialize(Config);
            }

            return service;
        }
    }
}
