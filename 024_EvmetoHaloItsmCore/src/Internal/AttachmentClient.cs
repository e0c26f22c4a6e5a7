namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Internal.Models;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    /// <summary>
    /// Client for ticket attachments: metadata as JSON, content as raw bytes.
    /// </summary>
    internal sealed class AttachmentClient : ResourceClientBase, IAttachmentClient
    {
        public AttachmentClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Attachment, authenticator)
        {
        }

        public Attachment Create(AttachmentRequest request)
        {
            return AsyncContext.Run(async () => await this.CreateAsync(request));
        }

        public async Task<Attachment> CreateAsync(AttachmentRequest request)
        {
            try
            {
                // The token is fetched up front because this POST adds the bearer header itself.
                var token = await this.GenerateAccessToken();

                // The API takes attachments as an array, so the single request goes in a
                // one-element array. The reply is read as one attachment.
                return await this.ResourceUrl
                    .WithOAuthBearerToken(token)
                    .PostJsonAsync(new[] { request })
                    .ReceiveJson<Attachment>()
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                var error = await ExceptionFactory.GetErrorResponse(e).ConfigureAwait(false);
                // A create failure reports the resource label and the server's error text.
                throw new HaloRequestException($"Failed to create {this.ResourceType.Label}. {error}");
            }
        }

        public void Delete(int id)
        {
            AsyncContext.Run(async () => await this.DeleteResourceAsync(id));
        }

        public byte[] Get(int id)
        {
            return AsyncContext.Run(async () => await this.GetAsync(id));
        }

        public async Task<byte[]> GetAsync(int id)
        {
            try
            {
                var token = await this.GenerateAccessToken();

                // This reads {resource}/{id} as raw bytes, not JSON, and holds the whole file in
                // memory.
                return await this.AppendPathSegment(id)
                    .WithOAuthBearerToken(token)
                    .GetBytesAsync()
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                // GetResourceException is built without awaiting, unlike the list error, so the
                // message does not include the response body.
                throw this.GetResourceException(id, e);
            }
        }

        public IList<Attachment> List(int ticketId)
        {
            return AsyncContext.Run(async () => await this.ListAsync(ticketId));
        }

        public async Task<IList<Attachment>> ListAsync(int ticketId)
        {
            try
            {
                // ticket_id is always sent, so attachments are only ever listed for one ticket.
                var response = await this.ResourceUrl
                    .AppendQueryParam("ticket_id", ticketId)
                    .GetJsonAsync<ListAttachmentsResponse>(this.GenerateAccessToken)
                    .ConfigureAwait(false);

                return response.Attachments;
            }
            catch (FlurlHttpException e)
            {
                throw await this.ListResourcesException(e);
            }
        }
    }
}
