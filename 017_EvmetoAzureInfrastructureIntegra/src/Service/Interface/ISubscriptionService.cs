/*
 * Gives the subscription ID and its locations.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Interface
{
    public interface ISubscriptionService
    {
        string SubscriptionId { get; }
        /// <summary>
        /// Locations is offered both as a property and through GetLocations().
        /// </summary>
        IEnumerable<IAzureLocation> Locations { get; }

        IEnumerable<IAzureLocation> GetLocations();
    }
}
