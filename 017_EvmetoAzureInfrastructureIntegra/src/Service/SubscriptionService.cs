/*
 * Exposes the current subscription's ID and its locations wrapped as AzureLocation, storing the
 * locations query on the first request and returning it after that.
 */
using Azure.ResourceManager;
using Azure.ResourceManager.Resources;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public class SubscriptionService : ServiceBase, ISubscriptionService
    {
        private readonly SubscriptionResource _currentSubscription;
        private IEnumerable<IAzureLocation> _locations;

        public SubscriptionService(ArmClient armClient, SubscriptionResource subscription, IAzureService azureService)
            : base(armClient, subscription, azureService)
        {
            _currentSubscription = subscription;
        }

        /// <summary>
        /// The ResourceIdentifier converts to its full path string, such as /subscriptions/{id},
        /// not just the GUID.
        /// </summary>
        public string SubscriptionId => _currentSubscription.Id;

        public IEnumerable<IAzureLocation> Locations => GetLocations();

        public IEnumerable<IAzureLocation> GetLocations()
        {
            if (_locations != null) return _locations;

            // Only the deferred Select is stored, so each enumeration runs the subscription's
            // location listing again and creates new AzureLocation wrappers.
            _locations = _currentSubscription.GetLocations().Select(l => new AzureLocation(l));

            return _locations;
        }
    }
}
