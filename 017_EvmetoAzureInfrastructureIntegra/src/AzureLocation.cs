/*
 * Wraps an Azure Resource Manager location record read-only and rejects null at construction, so
 * the three name properties can read it without checks; RegionName comes from the record's
 * regional display name.
 */
using System;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Integration
{
    public class AzureLocation : IAzureLocation
    {
        private readonly global::Azure.ResourceManager.Resources.Models.LocationExpanded _location;

        public AzureLocation(global::Azure.ResourceManager.Resources.Models.LocationExpanded location)
        {
            _location = location ?? throw new ArgumentNullException(nameof(location));
        }

        public string Name => _location.Name;

        public string DisplayName => _location.DisplayName;

        public string RegionName => _location.RegionalDisplayName;
    }
}
