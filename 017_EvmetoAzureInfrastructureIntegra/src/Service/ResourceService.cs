/*
 * Queries and changes the resources of one subscription through the Azure Resource Manager SDK and
 * returns this library's wrapper types. Query methods turn tag, location, type, group or id
 * criteria into Filter objects, and ResourceFilterBuilder turns those into the filter string used
 * by the subscription's listings. Delete, tag and move operations issue the SDK call and then poll
 * by re-reading resources until the expected state appears, or throw. The provider list is fetched
 * once per instance and reused for resource type listings and API version lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Azure;
using Azure.ResourceManager.Resources;
using Azure.ResourceManager.Resources.Models;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Evmeto.Azure.Infrastructure.Integration.Service.Interface;
using Azure.ResourceManager;
using Azure.Core;
using Azure.ResourceManager.Models;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public class ResourceService : ServiceBase, IResourceService
    {
        #region Service

        /// <summary>
        /// This cache is filled on the first GetProviders call and never refreshed, so the instance
        /// does not see providers registered afterwards.
        /// </summary>
        private IEnumerable<IAzureProvider> _providers;

        public ResourceService(ArmClient azure, SubscriptionResource subscription, IAzureService azureService)
            : base(azure, subscription, azureService)
        {
        }

        #endregion

        #region Resource Group Operations

        public IEnumerable<IAzureResourceGroup> GetResourceGroups()
        {
            // A null filter lists every resource group in the subscription.
            return GetResourceGroups(null);
        }

        public IEnumerable<IAzureResourceGroup> GetResourceGroupsByLocation(string location)
        {
            var filter = ResourceFilterBuilder.Build(FilterLocationEq(location));
            return GetResourceGroups(filter);
        }

        public IEnumerable<IAzureResourceGroup> GetResourceGroupsByTag(string tagName)
        {
            var filter = ResourceFilterBuilder.Build(FilterTagNameEq(tagName));
            return GetResourceGroups(filter);
        }

        private IEnumerable<IAzureResourceGroup> GetResourceGroups(string filter)
        {
            // Select is deferred, so the wrappers are created only as the caller enumerates the
            // result.
            return Subscription.GetResourceGroups().GetAll(filter).Select(rg => new AzureResourceGroup(rg));
        }

        public IEnumerable<IAzureResourceGroup> GetResourceGroupsByTag(string tagName, string tagValue)
        {
            var filter = ResourceFilterBuilder.Build(
                FilterTagNameEq(tagName),
                FilterTagValueEq(tagValue)
            );

            return GetResourceGroups(filter);
        }

        public IAzureResourceGroup GetResourceGroup(string name)
        {
            var rg = Subscription.GetResourceGroup(name);
            // A null response and a response without a value both end in a not-found exception
            // that names the group.
            if (rg != null && rg.HasValue)
            {
                return new AzureResourceGroup(rg.Value);
            }

            throw ExceptionFactory.ResourceGroupNotFoundEx(name);
        }

        #endregion

        #region Resource Type Operations

        public IEnumerable<AzureResourceType> ResourceTypes
        {
            // Each read fetches the subscription's locations again and rebuilds and re-sorts the
            // type list, while the provider list comes from the cache.
            get { return GetResourceTypes(AzureService.SubscriptionService.Locations.ToList()); }
        }

        private IEnumerable<AzureResourceType> GetResourceTypes(IList<IAzureLocation> locations)
        {
            var all = this.GetProviders().SelectMany(p => p.GetResourceTypes(locations)).ToList();
            // Types are ordered by their string conversion ignoring case, so "Microsoft.Web/sites"
            // and "microsoft.web/Sites" compare equal.
            all.Sort(delegate(AzureResourceType x, AzureResourceType y)
                     { return String.Compare((string)x, (string)y, StringComparison.InvariantCultureIgnoreCase); });

            return all;
        }

        #endregion

        #region Resource Operations

        public IEnumerable<IAzureResource> GetResources(string filter = null)
        {
            // A null filter returns every generic resource in the subscription, wrapped as the
            // caller enumerates.
            return Subscription.GetGenericResources(filter: filter).Select(r => new AzureResource(r));
        }

        public IEnumerable<IAzureResource> GetResourcesByTag(string tagName, string tagValue)
        {
            return GetResources(ResourceFilterBuilder.Build(FilterTagNameEq(tagName), FilterTagValueEq(tagValue)));
        }

        public IEnumerable<IAzureResource> GetResourcesByTag(string tagName)
        {
            return GetResources(ResourceFilterBuilder.Build(FilterTagNameEq(tagName)));
        }

        public IEnumerable<IAzureResource> GetResources(string resourceGroup, string resourceType, string location)
        {
            // Only non-empty criteria are added, so a call with just a location filters on
            // location alone.
            var filterList = new List<Filter>();

            if (resourceGroup.IsNotNullOrEmpty())
            {
                filterList.Add(FilterResourceGroupEq(resourceGroup));
            }

            if (resourceType.IsNotNullOrEmpty())
            {
                filterList.Add(FilterResourceTypeEq(resourceType));
            }


            if (location.IsNotNullOrEmpty())
            {
                filterList.Add(FilterLocationEq(location));
            }

            return GetResources(ResourceFilterBuilder.Build(filterList));
        }

        public IEnumerable<IAzureResource> GetResourcesByGroup(string name)
        {
            // Unlike the filtered queries, this lists through the resource group itself and throws
            // when the group is missing instead of returning an empty sequence.
            var rg = Subscription.GetResourceGroup(name);
            if (rg != null && rg.HasValue)
            {
                return rg.Value.GetGenericResources().Select(r => new AzureResource(r));
            }

            throw ExceptionFactory.ResourceGroupNotFoundEx(name);
        }

        public IEnumerable<IAzureResource> GetResourcesByType(string resourceType)
        {
            var filter = ResourceFilterBuilder.Build(FilterResourceTypeEq(resourceType));
            return GetResources(filter);
        }

        public IEnumerable<IAzureResource> GetResourcesByLocation(string location)
        {
            var filter = ResourceFilterBuilder.Build(FilterLocationEq(location));
            return GetResources(filter);
        }

        public IAzureResource GetResource(string resourceId)
        {
            var resource = ArmClient.GetGenericResource(new ResourceIdentifier(resourceId));
            // A resource object that already carries data is wrapped directly. Otherwise Get loads
            // it, and a response without a value ends in the not-found exception below.
            if (resource.HasData)
            {
                return new AzureResource(resource);
            }
            else
            {
                var result = resource.Get();
                if (result.HasValue)
                {
                    return new AzureResource(result.Value);
                }
            }

            throw ExceptionFactory.ResourceNotFoundEx(resourceId);
        }

        public IAzureResource SearchResource(string resourceId)
        {
            var filter = FilterResourceIdEq(resourceId);
            // Returns the first listing match, or null when nothing matches. Deletion waiting
            // relies on that null to tell that the resource is gone.
            return GetResources(ResourceFilterBuilder.Build(filter)).FirstOrDefault();
        }

        public IEnumerable<IAzureTag> GetTags()
        {
            // The method returns null, not an empty sequence, when the subscription, its data or
            // its tag map is absent.
            var sub = Subscription;
            if (sub == null)
            {
                return null;
            }

            var data = sub.Data;
            if (data == null)
            {
                return null;
            }
            var tags = data.Tags;
            if (tags == null)
            {
                return null;
            }

            // The tags are copied into a list first, so the deferred projection reads that copy
            // rather than the subscription data.
            return tags.ToList().Select(kvp => new AzureTag(kvp));
        }

        public IEnumerable<IAzureProvider> GetProviders()
        {
            if (_providers != null)
            {
                return _providers;
            }

            var allProviders = this.Subscription.GetResourceProviders().GetAll();
            // ToList reads the whole provider listing now, so the cache holds finished objects and
            // not a query that would run again.
            _providers = allProviders.Select(p => new AzureProvider(p)).ToList();
            return _providers;
        }

        #endregion

        #region Filtering

        private static Filter FilterResourceGroupEq(string value)
        {
            return FilterStringEq("resourceGroup", value);
        }

        private static Filter FilterResourceTypeEq(string value)
        {
            return FilterStringEq("resourceType", value);
        }

        private static Filter FilterResourceIdEq(string value)
        {
            return FilterStringEq("resourceId", value);
        }

        private static Filter FilterLocationEq(string value)
        {
            return FilterStringEq("location", value);
        }

        private static Filter FilterTagNameEq(string value)
        {
            return FilterStringEq("tagName", value);
        }

        private static Filter FilterTagValueEq(string value)
        {
            return FilterStringEq("tagValue", value);
        }

        private static Filter FilterStringEq(string name, string value)
        {
            // Each filter helper builds an equality test on one named string property, and
            // ResourceFilterBuilder receives that name as given.
            return new Filter(name, Filter.Operator.EqualTo, value, typeof(string));
        }

        #endregion

        #region Delete Resource

        public DeleteResourceResult DeleteResource(string resourceId, string apiVersion = null)
        {
            if (resourceId.IsNullOrEmpty())
            {
                throw new ArgumentNullException("resourceId");
            }

            if (apiVersion.IsNullOrEmpty())
            {
                // The version is looked up before deleting, so an unknown provider namespace or an
                // empty version throws before anything is deleted. The resolved version is then
                // reported in the result.
                apiVersion = GetApiVersion((AzureResourceId)resourceId);
            }

            // After the delete operation completes, the method still polls until a listing search
            // no longer finds the id, and only then reports success.
            ArmClient.GetGenericResource(new ResourceIdentifier(resourceId)).Delete(WaitUntil.Completed);

            WaitForResourceDelete(resourceId);
            return new DeleteResourceResult(resourceId)
            {
                DeleteStatus = DeleteResourceResult.Status.Success,
                ApiVersion = apiVersion
            };
        }

        private void WaitForResourceDelete(string resourceId)
        {
            // The null and 600 arguments go to WaitForCondition unchanged. If the condition never
            // holds, a TimeoutException names the resource.
            var deleted = WaitForCondition(() => SearchResource(resourceId) == null, null, 600);
            if (!deleted)
            {
                throw new TimeoutException("Wait for resource to be deleted: " + resourceId);
            }
        }

        public string GetApiVersion(AzureResourceId resourceId)
        {
            var resourceType = resourceId.ResourceType;
            // The provider is matched by namespace ignoring case, so "microsoft.web" finds
            // "Microsoft.Web". A missing provider throws.
            var p = GetProvider(resourceType.ProviderNamespace);
            var apiVersion = p.GetApiVersion(resourceType);

            if (apiVersion.IsNullOrEmpty())
            {
                throw ExceptionFactory.CannotFindApiVersionForResourceIdEx(resourceId);
            }

            return apiVersion;
        }

        private IAzureProvider GetProvider(string providerNamespace)
        {
            var provider = GetProviders().FirstOrDefault(p => p.Namespace.EqualsIgnoreCase(providerNamespace));
            if (provider == null)
            {
                throw ExceptionFactory.CannotFindProviderWithNamespace(providerNamespace);
            }

            return provider;
        }

        #endregion

        #region Set Tag

        public void SetTag(string resourceId, string tagName, string tagValue, int timeoutSeconds)
        {
            if (resourceId.IsNullOrEmpty())
            {
                throw new ArgumentNullException("resourceId");
            }

            if (tagName.IsNullOrEmpty())
            {
                throw new ArgumentNullException("tagName");
            }

            if (tagValue == null)
            {
                throw new ArgumentNullException("tagValue");
            }

            var currentRes = GetResource(resourceId);
            var tags = currentRes.Tags ?? new Dictionary<string, string>();
            // When the tag already holds exactly this value, compared ordinally and
            // case-sensitively, nothing is sent. An empty value is allowed, and only null is
            // rejected.
            if (tags.TryGetValue(tagName, out var val) && tagValue.Equals(val, StringComparison.Ordinal))
            {
                return;
            }

            ArmClient.GetGenericResource(new ResourceIdentifier(resourceId)).AddTag(tagName, tagValue);

            // The wait re-reads the resource until the tag shows the new value. A timeout of zero
            // returns without confirming.
            WaitForResourceState(resourceId, r => r.Tags != null && r.Tags.ContainsKey(tagName) && r.Tags[tagName] == tagValue, timeoutSeconds);
        }

        #endregion

        #region Remove Tag

        public void RemoveTag(string resourceId, string tagName, int timeoutSeconds)
        {
            if (resourceId.IsNullOrEmpty())
            {
                throw new ArgumentNullException("resourceId");
            }

            if (tagName.IsNullOrEmpty())
            {
                throw new ArgumentNullException("tagName");
            }

            var currentRes = GetResource(resourceId);
            // A resource with no tags, or without this tag, needs no change, so the method returns
            // without a request.
            if (currentRes.Tags == null)
            {
                return;
            }

            if (!currentRes.Tags.ContainsKey(tagName))
            {
                return;
            }

            ArmClient.GetGenericResource(new ResourceIdentifier(resourceId)).RemoveTag(tagName);

            WaitForResourceState(resourceId, r => r.Tags == null || !r.Tags.ContainsKey(tagName), timeoutSeconds);
        }

        #endregion

        #region Wait For Resource State

        private void WaitForResourceState(string resourceId, Func<IAzureResource, bool> condition, int timeoutSeconds)
        {
            // With zero the change has been sent but is never confirmed.
            if (timeoutSeconds == 0)
            {
                return;
            }

            var resource = GetResource(resourceId);
            var waited = 0;
            // The loop polls every 5 seconds. With timeoutSeconds 12 it sleeps at waited 0, 5 and
            // 10, stops at 15, and throws only if the last read still fails the condition.
            while (!condition(resource) && waited < timeoutSeconds)
            {
                Thread.Sleep(5000);
                waited += 5;
                resource = GetResource(resourceId);
            }

            // A negative timeout skips the loop and throws at once unless the first read already
            // satisfies the condition.
            if (waited >= timeoutSeconds && !condition(resource))
            {
                throw new ApplicationException("Wait for resource state timed out for resource " + resourceId + ".");
            }
        }

        #endregion

        #region Move Resources

        public IList<string> MoveResources(IList<string> resourceIds, string newResourceGroupId)
        {
            if (resourceIds == null)
            {
                throw new ArgumentNullException("resourceIds");
            }

            if (!resourceIds.Any())
            {
                // An empty id list returns null, not an empty list, and makes no service call.
                return null;
            }

            if (newResourceGroupId.IsNullOrEmpty())
            {
                throw new ArgumentNullException("newResourceGroupId");
            }

            // Ids are grouped by their current resource group. For example, two ids in rg-a and
            // one in rg-b give two batches, and each batch is validated and moved through its own
            // source group.
            var idDictionary = resourceIds.GroupBy(id => new AzureResourceId(id).ResourceGroupId).ToDictionary(g => g.Key, g => g.ToList());
            foreach (var parentGroupId in idDictionary.Keys)
            {
                // Move the resources via their current resource group, one group at a time,
                // so that the move is issued against the group the resources actually belong to:
                // https://github.com/Azure/azure-sdk-for-net/issues/13071

                var res = ArmClient.GetResourceGroupResource(new ResourceIdentifier(parentGroupId));
                var moveParams = BuildMoveContent(newResourceGroupId, idDictionary[parentGroupId]);

                var validationResponse = res.ValidateMoveResources(WaitUntil.Completed, moveParams).GetRawResponse();
                // Only status 204 counts as a valid move. Any other status throws with that status
                // and reason, and batches handled earlier have already been moved.
                if (validationResponse.Status == 204)
                {
                    res.MoveResources(WaitUntil.Completed, moveParams);
                }
                else
                {
                    throw ExceptionFactory.ResourceMoveValidationFailedEx(validationResponse.Status, validationResponse.ReasonPhrase);
                }
            }

            // return new IDs, based on ChangeResourceGroup
            return resourceIds.Select(id => (string)AzureResourceId.ChangeResourceGroup((AzureResourceId)id, newResourceGroupId)).ToList();
        }

        private static ResourcesMoveContent BuildMoveContent(string newResourceGroupId, List<string> resourceIds)
        {
            // The request body holds the target group id plus every resource id of one batch.
            var moveParams = new ResourcesMoveContent() { TargetResourceGroup = newResourceGroupId };
            foreach (var resource in resourceIds)
            {
                moveParams.Resources.Add(resource);
            }
            return moveParams;
        }
        #endregion
    }
}
