/*
 * Adds a PUT counterpart to the URL-encoded POST: data is serialized with the request's configured
 * URL-encoded serializer, wrapped as captured content and sent with HTTP PUT, returning the raw
 * response message.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Flurl.Http;
using Flurl.Http.Content;

namespace Evmeto.ServiceDeskPlus.Core
{
    public static class FlurlRequestExtensions
    {
        public static Task<HttpResponseMessage> PutUrlEncodedAsync(this IFlurlRequest request, object data,
            CancellationToken cancellationToken = default,
            HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
        {
            var stringContent = request.Settings.UrlEncodedSerializer.Serialize(data);
            var capturedContent = new CapturedUrlEncodedContent(stringContent);
            return request.SendAsync(HttpMethod.Put, capturedContent, cancellationToken, completionOption);
        }
    }
}
