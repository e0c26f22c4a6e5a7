/*
 * Checks responses whose body is read as raw text. A response passes only if the transport
 * completed, the HTTP status is between 200 and 399, and the subclass accepts the body text. On
 * failure it builds a message from the URL, status, body, any Retry-After header and the RestSharp
 * error. It then throws FreshserviceRestException, with the transport exception as the inner
 * exception when there is one.
 */
using System;
using System.Linq;
using System.Text;
using Evmeto.Freshservice.Core.Exceptions;
using Evmeto.Freshservice.Core.Extensions;
using RestSharp;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    public abstract class ResponseChecker : ResponseCheckerBase
    {
        public void CheckResponse(IRestResponse response, string requestUrl)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            // The transport check runs first, and the && short-circuit skips the content check
            // when it fails.
            if (IsSuccessful(response) && IsSuccessful(response.Content))
            {
                return;
            }

            string message = BuildMessage(requestUrl, response);
            if (response.ErrorException == null)
            {
                throw new FreshserviceRestException(message);
            }

            // Passing the underlying exception as the inner exception keeps its stack trace.
            throw new FreshserviceRestException(message, response.ErrorException);
        }

        private static string BuildMessage(string requestUrl, IRestResponse response)
        {
            var msgBuilder = new StringBuilder();
            AddHttpStatusCode(msgBuilder, requestUrl, response);

            if (response.Content.IsNotNullOrEmpty())
            {
                AddResponseContent(response, msgBuilder);
            }

            if (response.Headers.Any(h => h.Name == "Retry-After"))
            {
                AddRetryAfter(response, msgBuilder);
            }

            // The RestSharp error is added only when the response is not non-empty HTML. When it
            // is, the body is already in the message.
            if (!IsTextOrHtml(response) && HasRestSharpError(response))
            {
                AddRestSharpError(response, msgBuilder);
            }

            return msgBuilder.ToString();
        }

        protected abstract bool IsSuccessful(string responseContent);
    }
}
