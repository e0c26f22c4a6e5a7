using EnsureThat;
using Flurl;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Core
{
    /// <summary>
    ///     Represents a collection of resource items.
    /// </summary>
    internal class ResourceCollection
    {
        /// <summary>
        ///     an authenticator instance.
        /// </summary>
        private readonly IAuthenticator _authenticator;

        /// <summary>
        ///     The path.
        /// </summary>
        private readonly Url _path;

        /// <summary>
        ///     Type of the resource.
        /// </summary>
        private readonly ResourceType _resourceType;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ResourceCollection" /> class.
        /// </summary>
        /// <param name="path">request path.</param>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="authenticator">The authenticator.</param>
        public ResourceCollection(Url path, ResourceType resourceType, IAuthenticator authenticator)
        {
            // All three arguments are checked up front, so every request built from this
            // collection can rely on them being non-null.
            _authenticator = Ensure.Any.IsNotNull(authenticator, nameof(authenticator));
            _resourceType = Ensure.Any.IsNotNull(resourceType, nameof(resourceType));
            _path = Ensure.Any.IsNotNull(path, nameof(path));
        }

        /// <summary>
        ///     Adds a new resource item.
        /// </summary>
        /// <param name="resourceData">additional request data.</param>
        /// <returns>a service desk request.</returns>
        public AddResourceRequest AddResource(object resourceData)
        {
            // This repeats the check that the request constructor also makes, so the failure is
            // reported under this method's parameter name.
            Ensure.Any.IsNotNull(resourceData, nameof(resourceData));
            return new AddResourceRequest(_authenticator, _resourceType, _path, resourceData);
        }

        /// <summary>
        ///     Builds a request to get a resource from an item ID.
        /// </summary>
        /// <param name="id">identifier of the item to build the request from.</param>
        /// <returns>a service desk request.</returns>
        public GetResourceRequest GetResource(string id)
        {
            // An empty id would leave the request on the collection path itself, which would turn
            // a single-item read into a different call.
            Ensure.String.IsNotNullOrEmpty(id, nameof(id));

            // The path is cloned because AppendPathSegment changes the Url in place; without the
            // clone, ids would pile up on the shared collection path.
            var requestUrl = _path.Clone()
                                  .AppendPathSegment(id, false);

            return new GetResourceRequest(_authenticator, _resourceType, requestUrl);
        }

        /// <summary>
        ///     Builds a request to get all resources.
        /// </summary>
        /// <returns>a service desk request.</returns>
        public GetResourceCollectionRequest GetResourceCollection()
        {
            return new GetResourceCollectionRequest(_authenticator, _resourceType, _path);
        }

        /// <summary>
        ///     Builds a request to remove a resource .
        /// </summary>
        /// <param name="id">identifier of the resource to be removed.</param>
        /// <returns>a service desk request.</returns>
        public RemoveResourceRequest RemoveResource(string id)
        {
            // The id must be non-empty so the delete request targets one item and never the
            // collection path.
            Ensure.String.IsNotNullOrEmpty(id, nameof(id));

            var requestUrl = _path.Clone()
                                  .AppendPathSegment(id, false);

            return new RemoveResourceRequest(_authenticator, _resourceType, requestUrl);
        }

        /// <summary>
        ///     Builds a request to update a resource .
        /// </summary>
        /// <param name="id">identifier of the resource to be updated.</param>
        /// <param name="resourceData">additional resource data.</param>
        /// <returns>a service desk request.</returns>
        public UpdateResourceRequest UpdateResource(string id, object resourceData)
        {
            Ensure.String.IsNotNullOrEmpty(id, nameof(id));
            Ensure.Any.IsNotNull(resourceData, nameof(resourceData));

            // The path is cloned so the shared collection path keeps no trace of this id.
            var requestUrl = _path.Clone()
                                  .AppendPathSegment(id, false);

            return new UpdateResourceRequest(_authenticator, _resourceType, requestUrl, resourceData);
        }

        /// <summary>
        ///     Gets a request instance for a sub-resource of the singleton resource.
        /// </summary>
        /// <param name="id">identifier of the resource item.</param>
        /// <returns>a singletone resource request.</returns>
        public SingletonResourceRequest WithResource(string id)
        {
            Ensure.String.IsNotNullOrEmpty(id, nameof(id));

            // Sub-resource requests are nested under this item's path, so the path ends in the
            // item id.
            var requestUrl = _path.Clone()
                                  .AppendPathSegment(id, false);

            return new SingletonResourceRequest(_authenticator, requestUrl);
        }
    }
}
