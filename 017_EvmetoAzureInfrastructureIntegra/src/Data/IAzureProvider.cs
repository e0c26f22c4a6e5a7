/*
 * One provider namespace, with lookups for its resource types in given locations and for the API
 * version of a type.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public interface IAzureProvider
    {
        string ProviderId { get; }

        string Namespace { get; }

        string GetApiVersion(AzureResourceType resType);

        /// <summary>
        /// Takes an IList, so a sequence such as ISubscriptionService.Locations must be turned into
        /// a list first.
        /// </summary>
        IEnumerable<AzureResourceType> GetResourceTypes(IList<IAzureLocation> locations);
    }
}
