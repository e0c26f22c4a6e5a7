/*
 * Wraps an Azure SDK ResourceGroupResource behind IAzureResourceGroup, reading id, name, location,
 * provisioning state and tags from the resource and its Data. A static helper takes a group's name
 * from the last segment of its id.
 */
using System;
using Azure.Core;
using Azure.ResourceManager.Resources;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureResourceGroup : IAzureResourceGroup
    {
        private readonly ResourceGroupResource _resourceGroup;

        public AzureResourceGroup(ResourceGroupResource resourceGroup)
        {
            // Null is rejected here, so _resourceGroup is never null; only a missing Data turns
            // the other properties into null.
            _resourceGroup = resourceGroup ?? throw new ArgumentNullException(nameof(resourceGroup));
        }

        public string ResourceGroupId => _resourceGroup.Id;

        public string Location => _resourceGroup?.Data?.Location is global::Azure.Core.AzureLocation location ? (string)location : null;

        public string Name => _resourceGroup?.Data?.Name;

        public string ProvisioningState => _resourceGroup.Data?.ResourceGroupProvisioningState;

        public IDictionary<string, string> Tags => _resourceGroup?.Data?.Tags;

        public static string GetName(string id)
        {
            // Takes the text after the last '/', e.g. '/subscriptions/s1/resourceGroups/rg' gives
            // 'rg'; a trailing slash leaves an empty last segment and ends in the
            // ArgumentException.
            var resourceGroups = id.Split('/');

            if (resourceGroups.Any())
            {
                var resourceGroup = resourceGroups.LastOrDefault();

                if (resourceGroup.IsNotNullOrEmpty())
                {
                    return resourceGroup;
                }
            }

            throw new ArgumentException($"Invalid resource group id {id}");
        }
    }
}
