/*
 * Lists the history entries of one automation request, passing "requests", the request id and
 * "history" to the base class. The synchronous overloads block on ListAsync through
 * AsyncContext.Run. The builder overload first fills a fresh ListOptions. ListAsync turns the
 * options into query parameters and hands the request to InternalList.
 */
using Flurl.Http;
using Evmeto.AutomationPortal.Core.Data;
using Nito.AsyncEx;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evmeto.AutomationPortal.Core.Internal
{
    public sealed class ListAutomationRequestHistoryClient : ResourceClientBase<AutomationRequestHistoryData>,
        IListAutomationRequestHistoryClient
    {
        public ListAutomationRequestHistoryClient(
            IFlurlClient serviceClient,
            IAuthenticator authenticator,
            int requestId)
            : base(serviceClient, authenticator, "requests", requestId, "history")
        {
        }

        public IList<AutomationRequestHistoryData> List(ListOptions options = null)
        {
            return AsyncContext.Run(async () => await ListAsync(options));
        }

        public IList<AutomationRequestHistoryData> List(System.Action<ListOptions> builder)
        {
            var options = new ListOptions();
            builder?.Invoke(options);
            return List(options);
        }

        public async Task<List<AutomationRequestHistoryData>> ListAsync(ListOptions options)
        {
            // Null becomes default options, so WithListOptions still writes the default limit
            // instead of returning the request untouched.
            options = options ?? new ListOptions();

            return await InternalList(request => { request.WithListOptions(options); }).ConfigureAwait(false);
        }
    }
}
