using System;
using System.Linq;
using System.Threading.Tasks;
using EnsureThat;
using Flurl;
using Flurl.Http;
using Flurl.Http.Content;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public static class FlurlExtensions
    {
        public static FlurlRequest WithAuthorizationHeader(this Url url, string authToken)
        {
            Ensure.That(url, nameof(url)).IsNotNull();
            Ensure.That(authToken, nameof(authToken)).IsNotNullOrEmpty();

            // The server expects the token under the AR-JWT scheme, not Bearer.
            return new FlurlRequest(url).WithHeader("Authorization", $"AR-JWT {authToken}");
        }

        public static FlurlRequest WithAuthorizationHeader(this string url, string authToken)
        {
            Ensure.That(url, nameof(url)).IsNotNull();
            Ensure.That(authToken, nameof(authToken)).IsNotNullOrEmpty();

            return new FlurlRequest(url).WithHeader("Authorization", $"AR-JWT {authToken}");
        }

        /// <summary>
        ///     Sends this instance for a multipart object while optionally being able to set headers and a query.
        /// </summary>
        /// <param name="request">The IFLurlReqeust instance.</param>
        /// <param name="buildContent">The delegate that takes the instance of the <see cref="MultipartContent" /> to build the multipart object.</param>
        /// <param name="completionOption">
        ///     This controls when the HttpClient SendAsync method reports as being complete.  Consider
        ///     specifying <see cref="HttpCompletionOption.ResponseHeadersRead" /> if you're using .ReceiveStream() on the
        ///     IFLurlResponse to return a big file off a download.  See remarks on
        ///     <see cref="HttpCompletionOption.ResponseHeadersRead" />.
        /// </param>
        /// <param name="cancellationToken">Cancellation token to watch.</param>
        /// <returns>An IFlurlResponse object reprsenting the incoming response.</returns>
        public static Task<IFlurlResponse> PutMultipartAsync(
            this IFlurlRequest request,
            Action<CapturedMultipartContent> buildContent,
            System.Net.Http.HttpCompletionOption completionOption = System.Net.Http.HttpCompletionOption.ResponseContentRead,
            System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Content is built with the request's settings so the parts use its serializer.
            var content = new CapturedMultipartContent(request.Settings);
            buildContent(content);
            return request.SendAsync(System.Net.Http.HttpMethod.Put, content, cancellationToken, completionOption);
        }

        public static string ParseEntryIdFromLocationHeader(this IFlurlResponse source)
        {
            Ensure.That(source, nameof(source)).IsNotNull();

            switch (source.StatusCode)
            {
                // BMC returns a 201 Created if the entry was made and includes the 
                // Location header, which contains a trailing entry id segment. 
                //
                // The location header is forumlated as follows since Helix ITSM 20.08.
                // {tenantUIUrl}/api/arsys/v1/entry/{formName}/{entryId}
                case 201:
                    // A missing Location header leaves path null, and the result is an empty id.
                    var path = (Url)source.Headers.FirstOrDefault("Location");

                    var leaf = path?.PathSegments.LastOrDefault() ?? String.Empty;

                    return leaf;

                // BMC will return a 204 No Content response code when an Entry ID cannot be parsed
                // from the Location header. Continue to locate the newly created entry using data
                // from the body.
                case 204:
                    // Empty id tells the caller to find the entry by other means; it does not mean
                    // failure.
                    return String.Empty;

                default:
                    // Any other status, success codes included, counts as an error here.
                    throw new HelixClientException(
                        $"Received status code {source.StatusCode}. Expected status code 201 or 204.");
            }
        }
    }
}
