/*
 * Turns the asynchronous generic-resource operations of the Fluent Resource Manager SDK into
 * blocking calls by running each one through the SDK's Synchronize helper. The private helpers
 * fetch resource listings one page at a time, either for the whole subscription or for one
 * resource group, and then follow a next-page link. The public members get, delete, update or move
 * resources by ID, and GetById wraps its result in an AzureResource.
 */
using Evmeto.Azure.Infrastructure.Integration.Data;
using Microsoft.Azure.Management.ResourceManager.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent.Core;
using Microsoft.Azure.Management.ResourceManager.Fluent.Models;
using Microsoft.Rest.Azure;
using Microsoft.Rest.Azure.OData;
using SdkExtensions = Microsoft.Azure.Management.ResourceManager.Fluent.Core.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Extensions
{
    public static class ResourcesOperationsExtensions
    {
        /// <summary>
        /// Returns only the first page of the group's resources; the rest is reached through that
        /// page's NextPageLink and GetNextPageByResourceGroup.
        /// </summary>
        private static IPage<GenericResourceExpanded> GetFirstPageByResourceGroup(this IResourcesOperations ops, string resourceGroup, ODataQuery<GenericResourceFilter> query = null)
        {
            return SdkExtensions.Synchronize(() => ops.ListByResourceGroupAsync(resourceGroup, query));
        }

        /// <summary>
        /// Takes the NextPageLink of the previous resource-group page and fetches the page after
        /// it.
        /// </summary>
        private static IPage<GenericResourceExpanded> GetNextPageByResourceGroup(this IResourcesOperations ops, string link)
        {
            return SdkExtensions.Synchronize(() => ops.ListByResourceGroupNextAsync(link));
        }

        /// <summary>
        /// Counterpart of GetNextPageByResourceGroup for listings that started at GetFirstPage.
        /// </summary>
        private static IPage<GenericResourceExpanded> GetNextPage(this IResourcesOperations ops, string link)
        {
            return SdkExtensions.Synchronize(() => ops.ListNextAsync(link));
        }

        /// <summary>
        /// Lists across the whole subscription; with the default null query no filter is sent.
        /// </summary>
        private static IPage<GenericResourceExpanded> GetFirstPage(this IResourcesOperations ops, ODataQuery<GenericResourceFilter> query = null)
        {
            return SdkExtensions.Synchronize(() => ops.ListAsync(query));
        }

        public static IAzureResource GetById(this IResourcesOperations ops, string id, string apiVersion)
        {
            // The apiVersion must be one that the resource's provider accepts for that resource
            // type.
            return new AzureResource(SdkExtensions.Synchronize(() => ops.GetByIdAsync(id, apiVersion)));
        }

        public static void DeleteById(this IResourcesOperations ops, string id, string apiVersion)
        {
            SdkExtensions.Synchronize(() => ops.DeleteByIdAsync(id, apiVersion));
        }

        /// <summary>
        /// Whatever resource the service returns after the update is discarded.
        /// </summary>
        public static void UpdateById(this IResourcesOperations ops, string id, string apiVersion, GenericResourceInner data)
        {
            SdkExtensions.Synchronize(() => ops.UpdateByIdAsync(id, apiVersion, data));
        }

        /// <summary>
        /// Move resources from one resource group to another.
        /// </summary>
        /// <param name='ops'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='sourceResourceGroup'>
        /// The source resource group.
        /// </param>
        /// <exception cref="Microsoft.Rest.Azure.CloudException">
        /// Thrown when the operation returned an invalid status code
        /// </exception>
        /// <exception cref="Microsoft.Rest.SerializationException">
        /// Thrown when unable to deserialize the response
        /// </exception>
        public static void MoveResources(this IResourcesOperations ops, string sourceResourceGroup, ResourcesMoveInfo moveInfo)
        {
            // Blocks the calling thread until the move task finishes, so the exceptions listed
            // above surface here synchronously.
            SdkExtensions.Synchronize(() => ops.MoveResourcesAsync(sourceResourceGroup, moveInfo));
        }
    }
}
