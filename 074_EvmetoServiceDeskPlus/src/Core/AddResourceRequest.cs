using System.Collections.Generic;
using System.Threading.Tasks;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Core
{
    /// <summary>
    ///     Represents a request for adding a resource .
    /// </summary>
    internal sealed class AddResourceRequest : ServiceDeskRequest<AddOrUpdateResourceResponse>
    {
        /// <summary>
        ///     The resource to add.
        /// </summary>
        private readonly object _resource;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AddResourceRequest" />.
        /// </summary>
        /// <param name="authenticator">An authenticator instance providing auth information for the request.</param>
        /// <param name="resourceType">The type of resource.</param>
        /// <param name="path">request path.</param>
        /// <param name="resource">The resource to add.</param>
        public AddResourceRequest(
            IAuthenticator authenticator,
            ResourceType resourceType,
            string path,
            object resource) : base(authenticator, resourceType, path)
        {
            // A null body is rejected when the request is built, not later when it is executed.
            _resource = Ensure.Any.IsNotNull(resource, nameof(resource));
        }

        /// <summary>
        ///     Executes a web request.
        /// </summary>
        /// <returns></returns>
        protected override async Task<AddOrUpdateResourceResponse> ExecuteAsync()
        {
            // The resource is wrapped under its singular name as the root key, for example
            // {"request": {...}}.
            var jsonBody = JsonConvert.SerializeObject(new Dictionary<string, object>
                                                       {
                                                           [ResourceType.SingularName] = _resource
                                                       });

            // The service expects the JSON as a form field named input_data, not as a raw JSON
            // body.
            dynamic data = await PostUrlEncodedAsync(
                               new
                               {
                                   input_data = jsonBody
                               })
                               .ConfigureAwait(false);

            return new AddOrUpdateResourceResponse(ResourceType, data);
        }
    }
}
