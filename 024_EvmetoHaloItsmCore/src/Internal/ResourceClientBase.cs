/*
 * Shared request plumbing for resource clients. The constructor appends the resource type's path
 * to the root URL once. Each request then starts from a copy of that URL, adds an ID or query
 * parameter, and sends the call through Flurl with GenerateAccessToken passed along. Flurl HTTP
 * failures are caught in each request method and translated by a matching helper: a 404 on a
 * single resource becomes ResourceNotFoundException, and other failures become
 * HaloRequestException. Messages name the resource through ResourceType.Label or LabelPlural,
 * which are read at the moment the error happens.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text.Json;
    using System.Threading.Tasks;
    using EnsureThat;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core;

    /// <summary>
    /// HTTP API endpoints that make up the Halo ITSM SDK
    /// </summary>
    public abstract class ResourceClientBase : HttpClientBase
    {
        private readonly IAuthenticator _authenticator;
        /// <summary>
        /// Holds the root URL plus the resource path, e.g. a root ending in /api plus Users gives
        /// .../api/Users. Flurl's Url is mutable and AppendPathSegment edits it in place, so this
        /// instance is only read through ResourceUrl's clone. Without the clone, a GET for ID 5
        /// followed by one for ID 6 would build .../Users/5/6.
        /// </summary>
        private readonly Url _baseUrl;

        protected ResourceClientBase(Url resourceUrl, ResourceType resourceType, IAuthenticator authenticator)
        {
            _baseUrl = Ensure.Any.IsNotNull(resourceUrl).AppendPathSegment(resourceType.Path);
            _authenticator = Ensure.Any.IsNotNull(authenticator);
            this.ResourceType = resourceType;
        }

        /// <summary>
        /// The type of resource represented by this client
        /// </summary>
        public ResourceType ResourceType { get; }

        /// <summary>
        /// URL of the resource
        /// </summary>
        public Url ResourceUrl => _baseUrl.Clone();

        /// <summary>
        /// Append a path segment to the resource URL 
        /// </summary>
        protected Url AppendPathSegment(object segment, bool fullyEncode = false)
        {
            return ResourceUrl.AppendPathSegment(segment, fullyEncode);
        }

        protected async Task DeleteResourceAsync(int id, string reason = null)
        {
            try
            {
                // NullValueHandling.Remove drops the reason parameter when it is null, so deleting
                // ID 7 without a reason requests .../7 and not .../7?reason. A non-null reason is
                // encoded because isEncoded is false.
                await ResourceUrl
                    .AppendPathSegment(id)
                    .AppendQueryParam("reason", reason, false, NullValueHandling.Remove)
                    .DeleteAsync(this.GenerateAccessToken)
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                // The helper returns the exception for a 404 and throws its own for any other
                // status, so either way a translated exception leaves this method.
                throw (await this.DeleteResourceException(id, e));
            }
        }

        /// <summary>
        /// A 404 maps to ResourceNotFoundException, without the Flurl exception (which is not
        /// serializable, so it could not cross back out of the cmdlet's AppDomain). Any other
        /// status ends in a HaloRequestException that carries the error body read from the response.
        /// </summary>
        protected async Task<Exception> DeleteResourceException(int id, FlurlHttpException cause)
        {
            if (cause.StatusCode == 404)
            {
                return new ResourceNotFoundException($"Cound not find a {this.ResourceType.Label} with ID {id}.");
            }

            var errorResponse = await ExceptionFactory.GetErrorResponse(cause).ConfigureAwait(false);
            throw new HaloRequestException($"Failed to delete {this.ResourceType.Label} with ID {id}. {errorResponse}");
        }

        /// <summary>
        /// Asks the authenticator on every call; no token is cached at this level.
        /// </summary>
        protected async Task<string> GenerateAccessToken()
        {
            return await this._authenticator.GenerateAccessToken();
        }

        protected async Task<T> GetResourceAsync<T>(int id)
        {
            try
            {
                return await ResourceUrl
                    .AppendPathSegment(id)
                    .GetJsonAsync<T>(this.GenerateAccessToken)
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                // For non-404 failures GetResourceException throws its HaloRequestException
                // directly. That message includes the whole Flurl exception text rather than a
                // read error body.
                throw (this.GetResourceException(id, e));
            }
        }

        protected Exception GetResourceException(int id, FlurlHttpException cause)
        {
            if (cause.StatusCode == 404)
            {
                return new ResourceNotFoundException($"Failed to retrieve {this.ResourceType.Label} with ID {id}. Not found.");
            }

            throw new HaloRequestException($"Failed to retrieve {this.ResourceType.Label} with ID {id}. {cause}");
        }

        protected async Task<List<TResponse>> ListResourcesAsync<TResponse>()
        {
            try
            {
                return await ResourceUrl
                    .GetJsonAsync<List<TResponse>>(this.GenerateAccessToken)
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                throw await this.ListResourcesException(e);
            }
        }

        protected async Task<Exception> ListResourcesException(FlurlHttpException cause)
        {
            string errorResponse;
            try
            {
                // If reading the error body itself fails, the original Flurl exception text is
                // used instead, so the second failure does not hide the first. Both paths throw
                // rather than return.
                errorResponse = await ExceptionFactory.GetErrorResponse(cause).ConfigureAwait(false);
            }
            catch (Exception)
            {
                throw new HaloRequestException(cause.ToString());
            }

            throw new HaloRequestException($"Failed to retrieve {this.ResourceType.LabelPlural}. {errorResponse}");
        }
    }
}
