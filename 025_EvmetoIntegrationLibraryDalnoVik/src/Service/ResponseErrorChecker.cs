using System;
using System.Net;
using System.Text;
using RestSharp;
using RestSharp.Serialization.Json;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// Turns an unsuccessful reply into a logged DalnoVikServiceException carrying the most
    /// specific message available.
    /// </summary>
    class ResponseErrorChecker
    {
        private readonly ILogger _logger;

        public ResponseErrorChecker(ILogger logger)
        {
            _logger = logger;
        }

        public void CheckResponse(IRestResponse restResponse, string info)
        {
            if (IsSuccessful(restResponse))
            {
                return;
            }

            var exceptionMessage = BuildErrorMsg(restResponse, null, info);
            LogError(restResponse, exceptionMessage);
            throw new DalnoVikServiceException(exceptionMessage);
        }

        public void CheckResponse(IRestResponse restResponse, EvBaseResponse evResponse, string info)
        {
            if (IsSuccessful(restResponse, evResponse))
            {
                return;
            }

            var exceptionMessage = BuildErrorMsg(restResponse, evResponse, info);
            LogError(restResponse, exceptionMessage);
            throw new DalnoVikServiceException(exceptionMessage);
        }

        // Log error message to integration log
        private void LogError(IRestResponse restResponse, string exMsg)
        {
            _logger.LogError(exMsg);

            if (restResponse.Request == null)
            {
                return;
            }

            var request = RequestParamsFormatter.FormatParameters(restResponse.Request);
            _logger.LogError(request);
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private static bool IsSuccessful(IRestResponse restResponse, EvBaseResponse evResponse)
        {
            // A missing deserialised body counts as failure even with a 2xx status.
            return IsSuccessful(restResponse) && evResponse != null && evResponse.IsValid();
        }

        /// <summary>
        /// Checks whether response was successful 
        /// </summary>
        /// <param name="response">Rest response</param>
        public static bool IsSuccessful(IRestResponse response)
        {
            return response.ResponseStatus == ResponseStatus.Completed &&
                   IsSuccessfulStatusCode(response.StatusCode);
        }

        private static bool IsSuccessfulStatusCode(HttpStatusCode responseCode)
        {
            // 3xx codes count as success as well as 2xx.
            return (int)responseCode >= 200 && (int)responseCode < 400;
        }

        private static string BuildErrorMsg(IRestResponse restResponse, EvBaseResponse evResponse, string info)
        {
            // Content is added only when either the DalnoVik error or the transport error could
            // not be found.
            bool isGenericError = false;
            var msgBuilder = new StringBuilder($"{info} {(int)restResponse.StatusCode} {restResponse.StatusDescription}.");

            // Note: This is the most important
            if (!AppendEvError(restResponse, evResponse, msgBuilder))
            {
                isGenericError = true;
            }

            // Note: This is probably part of a sequence of events leading to the EV error above
            if (!AppendRestResponseError(restResponse, msgBuilder))
            {
                isGenericError = true;
            }

            if (isGenericError && !restResponse.Content.IsNullOrEmpty())
            {
                // To catch results that don't match EV error format
                msgBuilder.Append($" {restResponse.Content}.");
            }

            return msgBuilder.ToString();
        }

        private static bool AppendRestResponseError(IRestResponse restResponse, StringBuilder msgBuilder)
        {
            if (restResponse.ErrorException == null)
            {
                // No exception means there is no transport or deserialisation error to report.
                return false;
            }

            // Note: Invalid doctype typically caused by DalnoVik server responding with HTML e.g. error page
            if (IsDoctypeError(restResponse))
            {
                // HTML error pages cause a doctype parse error, which is suppressed so the raw
                // content is shown instead.
                return false;
            }

            msgBuilder.Append($" {restResponse.ErrorMessage}.");
            return true;
        }

        private static bool AppendEvError(IRestResponse restResponse, EvBaseResponse evResponse, StringBuilder msgBuilder)
        {
            if (evResponse != null && !evResponse.Error.IsNullOrEmpty())
            {
                msgBuilder.Append($" DalnoVik error: {evResponse.Error}.");
                return true;
            }

            try
            {
                // Note: In case the provided response type was not the right one, we can still try to get error message
                var deserializer = new JsonDeserializer();
                // Re-reads the content as the base type to recover an Error field; parse failures
                // are ignored.
                var evResponseFromContent = deserializer.Deserialize<EvBaseResponse>(restResponse);
                if (evResponseFromContent != null && !evResponseFromContent.Error.IsNullOrEmpty())
                {
                    msgBuilder.Append($" DalnoVik error: {evResponseFromContent.Error}.");
                    return true;
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return false;
        }

        private static bool IsDoctypeError(IRestResponse response)
        {
            return response.ErrorMessage != null 
                   && response.ErrorMessage.IndexOf("'doctype' is an unexpected token", 0, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }
    }
}
