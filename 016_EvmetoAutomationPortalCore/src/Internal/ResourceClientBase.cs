using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http;
using Nito.AsyncEx;

namespace Evmeto.AutomationPortal.Core.Internal
{
    /// <summary>
    /// Calls one resource of the portal API ({PortalUrl}/api/v1/{path}) with the authenticator's
    /// bearer token, reading the portal's list and get wrappers and turning its errors into
    /// AutomationPortalCoreException (AutomationResourceNotFoundException for 404).
    /// </summary>
    public abstract class ResourceClientBase<TResource>
    {
        private readonly IFlurlClient _client;
        private readonly IAuthenticator _authenticator;
        private readonly object[] _path;

        protected ResourceClientBase(IFlurlClient serviceClient, IAuthenticator authenticator, params object[] path)
        {
            _client = serviceClient;
            _authenticator = authenticator;
            _path = path;
        }

        protected IFlurlRequest CreateRequest(params object[] segments)
        {
            // The client's base path comes first, then the call's segments: "requests" plus (5,
            // "approve") gives requests/5/approve.
            var request = _client.Request(_path.Concat(segments).ToArray());
            // A token is fetched for every request, including each page of a listing.
            var token = _authenticator.Authenticate();
            // A null or empty token sends the request without an Authorization header.
            return string.IsNullOrEmpty(token) ? request : request.WithOAuthBearerToken(token);
        }

        /// <summary>
        /// Follows the pages (page.after = the last id) while the portal reports more, up to the
        /// limit the request asks for.
        /// </summary>
        protected async Task<List<TResource>> InternalList(Action<IFlurlRequest> configure = null)
        {
            var result = new List<TResource>();
            int? after = null;
            while (true)
            {
                // Each page is a new request: a fresh token, the caller's options applied again,
                // then the cursor.
                var request = CreateRequest();
                configure?.Invoke(request);
                if (after != null)
                    request.SetQueryParam("page.after", after);

                var page = await Call(() => request.GetJsonAsync<ListResponse<TResource>>()).ConfigureAwait(false);
                result.AddRange(page.Items);
                // The last id of this page becomes page.after for the next request.
                after = page.LastId;

                // The limit is read back from the query the options wrote. With limit 50 and pages
                // of 30, 60 items are fetched and the first 50 returned.
                var limit = request.Url.QueryParams.FirstOrDefault("limit");
                if (limit != null && result.Count >= Convert.ToInt32(limit))
                    return result.Take(Convert.ToInt32(limit)).ToList();
                // An empty page ends the loop even when HasNext is true, so the same cursor is
                // never requested endlessly.
                if (!page.HasNext || page.Items.Count == 0)
                    return result;
            }
        }

        protected async Task<TResource> InternalGet(object id, Action<IFlurlRequest> configure = null)
        {
            var request = CreateRequest(id);
            configure?.Invoke(request);
            var response = await Call(() => request.GetJsonAsync<GetResponse<TResource>>()).ConfigureAwait(false);
            return response.Resource;
        }

        protected async Task<TResource> InternalSend(HttpMethod verb, object body, params object[] segments)
        {
            var request = CreateRequest(segments);
            var response = await Call(() => request.SendJsonAsync(verb, body).ReceiveJson<GetResponse<TResource>>()).ConfigureAwait(false);
            return response.Resource;
        }

        protected Task InternalDelete(object id, object body = null)
        {
            var request = CreateRequest(id);
            // A DELETE carries a JSON body only when one is given.
            return Call(async () => await (body == null ? request.DeleteAsync() : request.DeleteJsonAsync(body)).ConfigureAwait(false));
        }

        /// <summary>
        /// Runs the async call to completion on its own context, so the synchronous client methods
        /// can wait on it.
        /// </summary>
        protected static T Run<T>(Func<Task<T>> call) => AsyncContext.Run(call);

        private static async Task<T> Call<T>(Func<Task<T>> call)
        {
            try
            {
                return await call().ConfigureAwait(false);
            }
            catch (FlurlHttpException e) when (e.StatusCode != null)
            {
                // When the portal replied with an HTTP status, the message comes from its error
                // body and 404 maps to AutomationResourceNotFoundException.
                var message = await e.GetErrorMessage().ConfigureAwait(false);
                if (e.StatusCode == 404)
                    throw new AutomationResourceNotFoundException(message, e);
                throw new AutomationPortalCoreException(message, e);
            }
            catch (FlurlHttpException e)
            {
                // A failure without a status keeps Flurl's own message.
                throw new AutomationPortalCoreException(e.Message, e);
            }
        }
    }
}
