/*
 * Turns a RestSharp response into one diagnostic string for a failed REST call. The string holds
 * the resource URL and status, then the Azure error code and message when the response data is an
 * AzureRestResponse, then at most one of: HTML content, raw content, the RestSharp transport error
 * or a null-data note. Because the class is generic over TResponse, it checks the data's runtime
 * type, and any other non-null data type makes Message throw ArgumentException.
 */
using System;
using System.Globalization;
using System.Text;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Evmeto.Azure.Infrastructure.Integration.Service;
using RestSharp;

namespace Evmeto.Azure.Infrastructure.Integration.Exceptions
{
    public class RestErrorBuilder<TResponse>
    {
        public static string Message(Uri requestUrl, RestResponse<TResponse> response)
        {
            // A null response short-circuits here, so the status, error-code and content steps
            // below always get a non-null response.
            if (response == null)
                return "Unknown REST request error";

            var sb = new StringBuilder();

            // The status renders as name plus number, e.g. NotFound (404); a null requestUrl makes
            // the URL fall back to the request's Resource path.
            sb.AppendFormat(CultureInfo.InvariantCulture, "REST request error for resource: {0}. Status code: {1}.",
                GetResourceUrl(requestUrl, response), GetStatusCode(response));

            var errorCode = GetErrorCode(response);

            if (errorCode.IsNotNullOrEmpty())
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, " Error code: {0}.", errorCode);
            }

            var message = GetErrorMsg(response);

            if (message.IsNotNullOrEmpty())
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, " Error message: {0}.", message);
            }

            // Only the first matching branch appends, in this order. An exact "text/html" match is
            // needed, so "text/html; charset=utf-8" falls through to the plain content branch.
            if (IsHtml(response) && response.Content.IsNotNullOrEmpty())
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, " HTML content:\n{0}.", response.Content);
            }
            else if (response.Content.IsNotNullOrEmpty())
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, " Response content:\n{0}.", response.Content);
            }
            else if (response.ErrorMessage.IsNotNullOrEmpty())
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, " RestSharp error: {0}.", response.ErrorMessage);
            }
            else if (response.Data == null)
            {
                sb.Append(" Null response data.");
            }
            return sb.ToString();
        }

        private static string GetResourceUrl(Uri requestUrl, RestResponse response)
        {
            return requestUrl != null ? requestUrl.AbsoluteUri : response?.Request?.Resource;
        }

        private static string GetStatusCode(RestResponse response)
        {
            return response != null ? string.Format(CultureInfo.InvariantCulture, "{0} ({1})", response.StatusCode.ToString(), (int)response.StatusCode) : null;
        }

        static string GetErrorCode(RestResponse<TResponse> response)
        {
            return GetResponseError(response)?.Code;
        }

        static string GetErrorMsg(RestResponse<TResponse> response)
        {
            return GetResponseError(response)?.Message;
        }

        static AzureRestError GetResponseError(RestResponse<TResponse> response)
        {
            if (response == null) return null;

            if (response.Data == null) return null;

            if (response.Data is AzureRestResponse)
            {
                return (response.Data as AzureRestResponse).Error;
            }

            // This is thrown from inside Message, so unexpected data surfaces as an exception
            // instead of a message.
            throw new ArgumentException("Unknown response data");
        }

        static bool IsHtml(RestResponse response)
        {
            return response.ContentType == "text/html";
        }
    }
}
