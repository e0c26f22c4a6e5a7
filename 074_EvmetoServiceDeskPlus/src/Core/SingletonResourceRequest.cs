using EnsureThat;
using Flurl;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Core
{
    /// <summary>
    ///     Represents a sub-request for an identified resource item.
    /// </summary>
    internal class SingletonResourceRequest
    {
        /// <summary>
        ///     an authenticator instance.
        /// </summary>
        private readonly IAuthenticator _authenticator;

        /// <summary>
        ///     The URL.
        /// </summary>
        private readonly Url _url;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SingletonResourceRequest" /> class.
        /// </summary>
        /// <param name="authenticator">The authenticator.</param>
        /// <param name="path">The request path.</param>
        public SingletonResourceRequest(IAuthenticator authenticator, Url path)
        {
            _authenticator = Ensure.Any.IsNotNull(authenticator, nameof(authenticator));

            // The Url is converted to a string only for the emptiness check; the original Url
            // object is the one stored.
            _url = Ensure.String.IsNotNullOrEmpty((string) path, nameof(path));
        }

        /// <summary>
        ///     Builds a sub-request.
        /// </summary>
        /// <param name="resourceType">Type of the sub-resource.</param>
        /// <returns>a resource collection request.</returns>
        public ResourceCollection WithSubResourceType(ResourceType resourceType)
        {
            // The path is cloned first, so each sub-resource type gets its own path and the stored
            // item URL stays unchanged. The path segment is the plural name, for example
            // ".../requests/5/notes".
            return new ResourceCollection(_url.Clone()
                                              .AppendPathSegment(resourceType.PluralName, false),
                                          resourceType,
                                          _authenticator);
        }
    }
}
