/*
 * Flurl helpers for Helix calls: adding the JWT Authorization header, sending multipart content
 * with PUT, and reading a created entry's ID from a response.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using EnsureThat;
using Flurl;
using Flurl.Http;
using Flurl.Http.Content;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public static class FlurlExtensions
    {
        public static FlurlRequest WithAuthorizationHeader(this Url url, string authToken)
        {
            Ensure.Any.IsNotNull(url, nameof(url));
            Ensure.String.IsNotNullOrEmpty(authToken, nameof(authToken));

            // Token abc gives the header value "AR-JWT abc".
            return new FlurlRequest(url).WithHeader("Authorization", "AR-JWT " + authToken);
        }

        public static Task<IFlurlResponse> PutMultipartAsync(
            this IFlurlRequest request,
            Action<CapturedMultipartContent> buildContent,
            HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
            CancellationToken cancellationToken = default)
        {
            // Makes sure the request has a client and settings before Settings is read for the
            // multipart content.
            request.EnsureClient();
            var content = new CapturedMultipartContent(request.Settings);
            // The caller adds its parts here, before the PUT is sent.
            buildContent(content);
            return request.SendAsync(HttpMethod.Put, content, completionOption, cancellationToken);
        }

        public static string ParseEntryIdFromLocationHeader(this IFlurlResponse source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            switch (source.StatusCode)
            {
                case 201:
                    // The entry ID is the last path segment of Location, so a location ending in
                    // /entry/Form/000123 gives 000123.
                    return ((Url)source.Headers.FirstOrDefault("Location"))?.PathSegments.LastOrDefault() ?? string.Empty;
                case 204:
                    // 204 is success with no entry ID, returned as empty.
                    return string.Empty;
                default:
                    // Every other status, including other 2xx codes, is an error.
                    throw new HelixClientException(
                        $"Received status code {source.StatusCode}. Expected status code 201 or 204.");
            }
        }
    }
}
