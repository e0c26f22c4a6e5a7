/*
 * Read-only view of one resource: identity, location, group, owner, plan, SKU, type and tags.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public interface IAzureResource
    {
        string ResourceId { get; }
        string Location { get; }
        string ManagedBy { get; }
        string Name { get; }
        string PlanName { get; }
        string PlanProduct { get; }
        string PlanPublisher { get; }
        string ResourceGroup { get; }
        string SkuName { get; }
        string SkuTier { get; }
        /// <summary>
        /// A dictionary keeps one value per tag name.
        /// </summary>
        IDictionary<string, string> Tags { get; }
        string ResourceType { get; }
    }
}
