/*
 * Lists the attachments of one request. The constructor gives the base client the path segments
 * requests, the request id and attachments, and List is the blocking wrapper around ListAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl.Http;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal.Extensions;
using Nito.AsyncEx;

namespace Evmeto.AutomationPortal.Core.Internal;

public sealed class ListRequestAttachmentClient : ResourceClientBase<AutomationAttachment>, IListRequestAttachmentClient
{
    public ListRequestAttachmentClient(IFlurlClient serviceClient, IAuthenticator authenticator, int requestId)
        : base(serviceClient, authenticator, "requests", requestId, "attachments")
    {
    }

    public IList<AutomationAttachment> List(System.Action<ListOptions> options = null)
    {
        // Blocks the caller while ListAsync runs inside Nito's AsyncContext, which runs the
        // continuations on this thread until the task completes.
        return AsyncContext.Run(
            async () =>
            {
                return await ListAsync(options);
            });
    }

    public async Task<IList<AutomationAttachment>> ListAsync(System.Action<ListOptions> builder = null)
    {
        return await InternalList(
            request =>
            {
                // The caller's builder, which may be null, is applied to the outgoing request
                // through WithListOptions.
                request.WithListOptions(builder);
            });
    }
}
