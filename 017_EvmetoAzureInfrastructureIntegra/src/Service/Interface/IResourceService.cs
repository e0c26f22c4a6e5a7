/*
 * Lists and looks up resource groups and resources by name, location, tag, type or group. It also
 * deletes and moves resources, sets and removes tags, and lists providers. Several lookups come as
 * overloads of the same query, and AzureService links back to the owning IAzureService.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Interface
{
    /// <summary>
    /// Service for interacting with Azure Resources and Resource Groups
    /// </summary>
    public interface IResourceService
    {
        IAzureService AzureService { get; }
        
        IEnumerable<IAzureResourceGroup> GetResourceGroups();
        IEnumerable<IAzureResourceGroup> GetResourceGroupsByLocation(string location);
        IEnumerable<IAzureResourceGroup> GetResourceGroupsByTag(string tagName);
        /// <summary>
        /// Overloaded on whether a tag value is given along with the name.
        /// </summary>
        IEnumerable<IAzureResourceGroup> GetResourceGroupsByTag(string tagName, string tagValue);

        IAzureResourceGroup GetResourceGroup(string name);

        IEnumerable<AzureResourceType> ResourceTypes { get; }
        /// <summary>
        /// filter defaults to null, so GetResources() with no argument is a valid call.
        /// </summary>
        IEnumerable<IAzureResource> GetResources(string filter = null);
        IEnumerable<IAzureResource> GetResources(string resourceGroup, string resourceType, string location);
        IEnumerable<IAzureResource> GetResourcesByTag(string tagName, string tagValue);
        IEnumerable<IAzureResource> GetResourcesByTag(string tagName);
        IEnumerable<IAzureResource> GetResourcesByGroup(string name);
        IEnumerable<IAzureResource> GetResourcesByType(string resourceType);
        IEnumerable<IAzureResource> GetResourcesByLocation(string location);

        /// <summary>
        /// Both this and GetResource take a resource ID and return one IAzureResource.
        /// </summary>
        IAzureResource SearchResource(string resourceId);
        IAzureResource GetResource(string resourceId);
        /// <summary>
        /// apiVersion defaults to null; the outcome comes back as a DeleteResourceResult.
        /// </summary>
        DeleteResourceResult DeleteResource(string resourceId, string apiVersion = null);

        /// <summary>
        /// Takes resource IDs and a target group ID, and returns a list of strings.
        /// </summary>
        IList<string> MoveResources(IList<string> resourceIds, string newResourceGroupId);
        
        IEnumerable<IAzureTag> GetTags();
        /// <summary>
        /// timeoutSeconds defaults to 60 here and in RemoveTag.
        /// </summary>
        void SetTag(string resourceId, string tagName, string tagValue, int timeoutSeconds = 60);
        void RemoveTag(string resourceId, string tagName, int timeoutSeconds = 60);

        IEnumerable<IAzureProvider> GetProviders();
    }
}
