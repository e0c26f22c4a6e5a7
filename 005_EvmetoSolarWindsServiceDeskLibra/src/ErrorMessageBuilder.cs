/*
 * Builds the text of a failed REST call for SolarWindsServiceException. The parts go in a fixed
 * order: the caller's message, the request URL, the HTTP status, the response body and, when
 * present, the RestSharp transport error. Each static call creates a new instance, so calls never
 * share a StringBuilder.
 */
using System.Globalization;
using System.Text;
using RestSharp;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    public class ErrorMessageBuilder
    {
        private readonly StringBuilder _messageBuilder;

        private ErrorMessageBuilder()
        {
            _messageBuilder = new StringBuilder();
        }

        public static string BuildErrorMessage(string requestUrl, IRestResponse response, string message)
        {
            return new ErrorMessageBuilder().Build(requestUrl, response, message);
        }

        private string Build(string requestUrl, IRestResponse response, string message)
        {
            // Example result: "REST request error. Request URL: <url>. HTTP status code: NotFound
            // (404)." This is followed by "Response content:" and the body on its own line when
            // the body is not empty.
            AddMessage(message);
            AddRequestUrl(requestUrl);
            AddHttpStatusCode(response);
            AddResponseContent(response);

            // The RestSharp error is added only when ErrorMessage is non-empty and the response is
            // not an HTML page with a body; in that case the HTML body added above is the only
            // detail.
            if (!IsTextOrHtml(response) && HasRestSharpError(response))
            {
                AddRestSharpError(response);
            }

            return _messageBuilder.ToString();
        }

        private void AddMessage(string message)
        {
            _messageBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0}", message);
        }

        private void AddRequestUrl(string requestUrl)
        {
            _messageBuilder.AppendFormat(CultureInfo.InvariantCulture, " Request URL: {0}.", requestUrl);
        }

        private void AddHttpStatusCode(IRestResponse response)
        {
            var statusCode = GetStatusCode(response);
            _messageBuilder.AppendFormat(CultureInfo.InvariantCulture, " HTTP status code: {0}.", statusCode);
        }

        private void AddResponseContent(IRestResponse response)
        {
            // An empty or null body adds nothing, so the message goes straight from the status
            // code to any RestSharp error.
            if (!string.IsNullOrEmpty(response.Content))
            {
                _messageBuilder.AppendFormat(CultureInfo.InvariantCulture, " Response content:\n{0}.\n", response.Content);
            }
        }

        private void AddRestSharpError(IRestResponse response)
        {
            _messageBuilder.AppendFormat(CultureInfo.InvariantCulture, " RestSharp error: {0}.", response.ErrorMessage);
        }

        private static bool IsTextOrHtml(IRestResponse response)
        {
            // Both conditions are needed: the content type must be exactly text/html and the body
            // must be non-empty.
            return response.ContentType == "text/html" && !string.IsNullOrEmpty(response.Content);
        }

        private static bool HasRestSharpError(IRestResponse response)
        {
            return !string.IsNullOrEmpty(response.ErrorMessage);
        }

        protected string GetStatusCode(IRestResponse response)
        {
            // Shows the enum name and its number, e.g. NotFound (404); a status with no enum name,
            // such as 0 for a response that never got one, prints as 0 (0). A null response gives
            // null, which AppendFormat writes as empty text.
            return response != null ? string.Format(CultureInfo.InvariantCulture, "{0} ({1})"
                , response.StatusCode.ToString(), (int)response.StatusCode) : null;
        }
    }
}
