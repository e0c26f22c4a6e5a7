/*
 * Static helpers shared by both response checkers. One decides transport success; each of the
 * others appends one sentence to a failure message. Any completed response with a code from 200 to
 * 399 passes, so 204 and 302 pass while 404 and 500 fail. Messages use the invariant culture, so
 * numbers and text format the same on every machine.
 */
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Evmeto.Freshservice.Core.Extensions;
using RestSharp;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    public abstract class ResponseCheckerBase
    {
        protected static void AddRetryAfter(IRestResponse response, StringBuilder msgBuilder)
        {
            // Only the first Retry-After header value is used, and it is inserted as text without
            // being parsed.
            var retryAfterValue = response.Headers.Where(h => h.Name == "Retry-After").Select(h => h.Value).FirstOrDefault();
            if (retryAfterValue != null)
            {
                msgBuilder.AppendFormat(CultureInfo.InvariantCulture, " Retry After: {0} seconds.", retryAfterValue);
            }
        }

        protected static bool IsSuccessful(IRestResponse response)
        {
            // A timeout or network error leaves ResponseStatus other than Completed, so the
            // response fails whatever its status code.
            return response.ResponseStatus == ResponseStatus.Completed &&
                   IsSuccessfulStatusCode(response.StatusCode);
        }

        private static bool IsSuccessfulStatusCode(HttpStatusCode responseCode)
        {
            var statusCode = (int)responseCode;
            return statusCode >= 200 && statusCode < 400;
        }

        protected static void AddHttpStatusCode(StringBuilder msgBuilder, string requestUrl, IRestResponse response)
        {
            msgBuilder.AppendFormat(CultureInfo.InvariantCulture,
                "REST request error for resource: {0}. HTTP status code: {1}.",
                requestUrl, GetStatusCode(response));
        }

        protected static void AddResponseContent(IRestResponse response,
            StringBuilder msgBuilder)
        {
            // The full body is inserted between line breaks, so a large body makes the message
            // just as long.
            msgBuilder.AppendFormat(CultureInfo.InvariantCulture, " Response content:\n{0}.\n", response.Content);
        }

        protected static void AddRestSharpError(IRestResponse response,
            StringBuilder msgBuilder)
        {
            msgBuilder.AppendFormat(CultureInfo.InvariantCulture, " RestSharp error: {0}.", response.ErrorMessage);
        }

        protected static string GetStatusCode(IRestResponse response)
        {
            return response == null
                ? null
                : string.Format(CultureInfo.InvariantCulture, "{0} ({1})", response.StatusCode.ToString(), (int) response.StatusCode);
        }

        protected static bool IsTextOrHtml(IRestResponse response)
        {
            // Only the exact text "text/html" matches, so a content type with a charset suffix
            // does not.
            return response.ContentType == "text/html" && response.Content.IsNotNullOrEmpty();
        }

        protected static bool HasRestSharpError(IRestResponse response)
        {
            return response.ErrorMessage.IsNotNullOrEmpty();
        }
    }
}
