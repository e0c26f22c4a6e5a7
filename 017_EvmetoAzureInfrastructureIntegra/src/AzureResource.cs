/*
 * Presents an Azure Resource Manager generic resource through read-only properties, reading each
 * value from the wrapped resource's Data on every access. Nullable struct values such as location
 * and resource type become strings or null. The resource group is parsed out of the resource id by
 * AzureResourceId each time it is read.
 */
using System;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureResource : IAzureResource
    {
        private readonly global::Azure.ResourceManager.Resources.GenericResource _resource;

        public AzureResource(global::Azure.ResourceManager.Resources.GenericResource resource)
        {
            _resource = resource ?? throw new ArgumentNullException(nameof(resource));
        }

        public string ResourceId => _resource.Id;

        public string Location
        {
            get
            {
                var location = _resource.Data?.Location;
                // Location is a nullable struct; when it is absent the property returns null
                // rather than an empty string.
                return location.HasValue ? (string) location.Value : null;
            }
        }

        public string ManagedBy => _resource.Data?.ManagedBy;

        public string Name => _resource.Data?.Name;

        public string PlanName => _resource.Data?.Plan?.Name;

        public string PlanProduct => _resource.Data?.Plan?.Product;

        public string PlanPublisher => _resource.Data?.Plan?.Publisher;

        /// <summary>
        /// Not cached: each read builds a new AzureResourceId from ResourceId.
        /// </summary>
        public string ResourceGroup => GetResourceGroup(ResourceId);

        public string SkuName => _resource.Data?.Sku?.Name;

        public string SkuTier => _resource.Data?.Sku?.Tier;

        public IDictionary<string, string> Tags => _resource.Data?.Tags;

        public string ResourceType
        {
            get
            {
                var resourceType = _resource.Data?.ResourceType;
                // Same pattern as Location: a missing resource type gives null instead of
                // converting a default value.
                return resourceType.HasValue ? (string) resourceType.Value : null;
            }
        }

        private static string GetResourceGroup(string id)
        {
            return new AzureResourceId(id).ResourceGroup;
        }
    }
}
