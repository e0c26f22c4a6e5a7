/*
 * Exposes create, read, update, delete and search for one ServiceDesk Plus resource type at one
 * URL, returning results as PSObjects. Each operation builds a fresh ResourceCollection request
 * from Url, ResourceType and the authenticator, executes it and passes the response through
 * ValidOrThrow. Outgoing values and field names are translated by the shared resource data map,
 * and returned dictionaries are translated back the same way. New mappers for other or nested
 * resource types reuse the same authenticator and data map.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using EnsureThat;
using Flurl;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Core
{
    internal sealed class ResourceObjectMapper : IServiceDeskMapper, IResourceMapperFactory
    {
        private readonly IAuthenticator _authenticator;
        private readonly IResourceDataMap _resourceDataMap;
        public ResourceObjectMapper(Url url,
            ResourceType resourceType,
            IAuthenticator authenticator,
            IResourceDataMap resourceDataMap)
        {
            _authenticator =
                Ensure.Any.IsNotNull(authenticator, nameof(authenticator));
            _resourceDataMap =
                Ensure.Any.IsNotNull(resourceDataMap, nameof(resourceDataMap));

            ResourceType = Ensure.Any.IsNotNull(resourceType, nameof(resourceType));
            Url = Ensure.Any.IsNotNull(url, nameof(url));
        }

        public ResourceType ResourceType { get; }

        public Url Url { get; }

        /// <summary>
        /// Resets to the host root before appending, so the result does not depend on this mapper's
        /// path: from host/api/v3/requests/5/notes, a type with plural name "changes" yields
        /// host/api/v3/changes. Clone keeps the mutable Flurl Url of this instance from being
        /// altered.
        /// </summary>
        IServiceDeskMapper IResourceMapperFactory.CreateMapper(ResourceType resourceType)
        {
            return new ResourceObjectMapper(Url.Clone().ResetToRoot().AppendPathSegments("api/v3", resourceType.PluralName),
                resourceType,
                _authenticator, _resourceDataMap);
        }

        /// <summary>
        /// Nests below the current path: from host/api/v3/requests, parentId "5" and a type with
        /// plural name "notes" yield host/api/v3/requests/5/notes.
        /// </summary>
        public IServiceDeskMapper ExtendPath(string parentId, ResourceType resourceType)
        {
            return new ResourceObjectMapper(Url.Clone().AppendPathSegments(parentId, resourceType.PluralName),
                resourceType,
                _authenticator, _resourceDataMap);
        }

        public IEnumerable<PSObject> Get()
        {
            // The request executes and is validated before this returns, but Select is deferred,
            // so each item is mapped only when the caller enumerates the result.
            return CreateRequest()
                    .GetResourceCollection()
                    .Execute()
                    .ValidOrThrow()
                    .Items
                    .Select(MapFromServiceDesk);
        }

        public IEnumerable<PSObject> Get(SearchInfo searchInfo)
        {
            // Limit, offset and sort direction are always sent. The query and ordering below are
            // added only when present, and a null Criteria would make Any throw.
            var request = CreateRequest()
                .GetResourceCollection()
                .LimitTo(searchInfo.Limit)
                .Offset(searchInfo.Offset)
                .Ascending(searchInfo.IsAscending);

            if (searchInfo.Criteria.Any())
            {
                // Passes this mapper to the query together with the type and data map.
                var query = CreateQuery(searchInfo.Criteria);
                request.WithQuery(query);
            }

            if (searchInfo.OrderBy.IsNotNullOrEmpty())
            {
                // The caller supplies the PowerShell-side field name, so it is translated to the
                // service's field name before ordering.
                var orderBy = MapFieldNameToServiceDesk(searchInfo.OrderBy);
                request.OrderBy(orderBy);
            }

            return request.Execute()
                .ValidOrThrow()
                .Items
                .Select(MapFromServiceDesk);
        }

        public PSObject Get(string resourceId)
        {
            Ensure.String.IsNotNullOrEmpty(resourceId, nameof(resourceId));

            try
            {
                var response = CreateRequest()
                    .GetResource(resourceId)
                    .Execute()
                    .ValidOrThrow();
                return MapFromServiceDesk(response.Item);
            }
            catch (ServiceDeskPlusRequestException ex) when (ex.Status.Any(x=>x.IsInvalidUrl()))
            {
                return null;
            }
        }

        public PSObject Insert(IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(values, nameof(values));
            
            // Keys and values are translated before sending, and the returned item is mapped back,
            // so the caller receives what the service stored rather than the input.
            var mappedValues = MapToServiceDesk(values);
            var response = CreateRequest()
                .AddResource(mappedValues)
                .Execute()
                .ValidOrThrow();

            return MapFromServiceDesk(response.Item);
        }

        public void Remove(string resourceId)
        {
            Ensure.String.IsNotNullOrEmpty(resourceId, nameof(resourceId));

            // Nothing is returned, so ValidOrThrow is the only signal that the deletion failed.
            CreateRequest()
                .RemoveResource(resourceId)
                .Execute()
                .ValidOrThrow();
        }

        public PSObject Update(string resourceId, IDictionary<string, object> values)
        {
            Ensure.String.IsNotNullOrEmpty(resourceId, nameof(resourceId));
            Ensure.Any.IsNotNull(values, nameof(values));
            
            var mappedValues = MapToServiceDesk(values);
            var response = CreateRequest()
                .UpdateResource(resourceId, mappedValues)
                .Execute()
                .ValidOrThrow();

            return MapFromServiceDesk(response.Item);
        }

        private QueryObject CreateQuery(IEnumerable<SearchCriteria> searchCriteria)
        {
            var query = new QueryObject(ResourceType, _resourceDataMap, this);
            query.AddCriteria(searchCriteria);

            return query;
        }

        /// <summary>
        /// A new request object is built for every call, so no query, paging or ordering state
        /// carries over between operations.
        /// </summary>
        private ResourceCollection CreateRequest()
        {
            return new ResourceCollection(Url, ResourceType, _authenticator);
        }

        private string MapFieldNameToServiceDesk(string fieldName)
        {
            return _resourceDataMap.MapFieldNameToServiceDesk(ResourceType, fieldName);
        }

        private PSObject MapFromServiceDesk(IDictionary<string, object> source)
        {
            return _resourceDataMap.MapFromServiceDesk(ResourceType, source);
        }

        private object MapToServiceDesk(IDictionary<string, object> source)
        {
            return _resourceDataMap.MapToServiceDesk(ResourceType, source);
        }
    }
}
