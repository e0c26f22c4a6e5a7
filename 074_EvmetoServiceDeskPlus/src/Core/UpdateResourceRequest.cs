/*
 * Sends changes to one existing resource. The data given at construction is wrapped under the
 * resource type's singular name and serialized to a JSON string. It is then sent by a form-encoded
 * PUT to the request path, and the reply is wrapped as an add-or-update response.
 */
namespace Evmeto.ServiceDeskPlus.Core
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Newtonsoft.Json;

    using EnsureThat;
    using Interfaces;
    using Model;

    internal sealed class UpdateResourceRequest : ServiceDeskRequest<AddOrUpdateResourceResponse>
    {
        private readonly dynamic _resourceData;

        public UpdateResourceRequest(IAuthenticator authenticator, ResourceType resourceType, string path, dynamic resourceData)
            : base(authenticator, resourceType, path)
        {
            // Null data is rejected here, before any request is built.
            _resourceData = Ensure.Any.IsNotNull(resourceData, nameof(resourceData));
        }

        protected override async Task<AddOrUpdateResourceResponse> ExecuteAsync()
        {
            var postData = JsonConvert.SerializeObject(new Dictionary<string, dynamic>
            {
                // within the SDP API docs, the request object for updates is an object containing a key matching the object name e.g. { siteowner: {...} }
                [ResourceType.SingularName] = _resourceData
            });

            // The JSON travels as the single form field input_data rather than as the request
            // body.
            dynamic response = await PutUrlEncodedAsync(new { input_data = postData }).ConfigureAwait(false);

            return new AddOrUpdateResourceResponse(ResourceType, response);
        }
    }
}
