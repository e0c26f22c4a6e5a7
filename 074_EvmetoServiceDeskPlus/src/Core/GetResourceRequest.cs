/*
 * Fetches a single resource at its path with a plain GET and wraps the dynamic reply in a
 * GetResourceResponse tagged with the request's resource type.
 */
namespace Evmeto.ServiceDeskPlus.Core
{
    using System.Threading.Tasks;

    using Interfaces;
    using Model;

    internal sealed class GetResourceRequest : ServiceDeskRequest<GetResourceResponse>
    {
        public GetResourceRequest(IAuthenticator authenticator, ResourceType resourceType, string path)
            : base(authenticator, resourceType, path)
        {
        }

        protected override async Task<GetResourceResponse> ExecuteAsync()
        {
            dynamic response = await GetAsync().ConfigureAwait(false);

            return new GetResourceResponse(ResourceType, response);
        }
    }
}
