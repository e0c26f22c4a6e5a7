/*
 * Hands out one mapper per resource type. Each mapper points at the type's plural-name segment
 * under the service's api/v3 root, and all of them share one authenticator and one data map.
 */
using Flurl;

using EnsureThat;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Core
{
    internal class ResourceMapperFactory : IResourceMapperFactory
    {
        private readonly IAuthenticator _authenticator;
        private readonly IResourceDataMap _resourceDataMap;
        private readonly Url _rootUri;

        public ResourceMapperFactory(Url rootUri, IAuthenticator authenticator, IResourceDataMap resourceDataMap)
        {
            // Flurl's AppendPathSegment changes a Url in place, so the root is cloned first to
            // leave the caller's Url untouched.
            _rootUri = Ensure.Any.IsNotNull(rootUri, nameof(rootUri)).Clone().AppendPathSegment("api/v3");
            _authenticator = Ensure.Any.IsNotNull(authenticator, nameof(authenticator));
            _resourceDataMap = Ensure.Any.IsNotNull(resourceDataMap, nameof(resourceDataMap));
        }

        public IServiceDeskMapper CreateMapper(ResourceType resourceType)
        {
            // Cloning again gives each mapper its own api/v3/<plural name> path and keeps segments
            // from piling up on the shared root.
            return new ResourceObjectMapper(_rootUri.Clone().AppendPathSegment(resourceType.PluralName), resourceType, _authenticator, _resourceDataMap);
        }
    }
}
