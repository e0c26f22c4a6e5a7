/*
 * Typed counterpart of the raw-text checker. A response passes when the transport completed with a
 * status from 200 to 399 and the subclass accepts the deserialized Data object. A failure throws
 * FreshserviceRestException with a message built from the URL, status, body and Retry-After. For
 * responses other than non-empty HTML, it also gets the RestSharp error and a note when Data is
 * null.
 */
using System;
using System.Linq;
using System.Text;
using Evmeto.Freshservice.Core.Exceptions;
using Evmeto.Freshservice.Core.Extensions;
using RestSharp;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    abstract class ResponseChecker<TResponse> : ResponseCheckerBase
    {
        public void CheckResponse(IRestResponse<TResponse> response, string requestUrl)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            // Data is judged only after the transport check passes. Subclass checks receive Data
            // as it is, which may be null.
            if (IsSuccessful(response) && IsSuccessful(response.Data))
            {
                return;
            }

            string message = BuildMessage(requestUrl, response);
            if (response.ErrorException == null)
            {
                throw new FreshserviceRestException(message);
            }

            throw new FreshserviceRestException(message, response.ErrorException);
        }

        private static string BuildMessage(string requestUrl, IRestResponse<TResponse> response)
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

            if (!IsTextOrHtml(response))
            {
                if (HasRestSharpError(response))
                {
                    AddRestSharpError(response, msgBuilder);
                }

                // Marks a null Data, which covers the case where a 2xx response still failed
                // because nothing was deserialized.
                if (response.Data == null)
                {
                    msgBuilder.Append(" Null response data.");
                }
            }

            return msgBuilder.ToString();
        }

        protected abstract bool IsSuccessful(TResponse response);
    }
}
