using System;
using System.Net;
using System.Text;
using System.Text.Json;
using Evmeto.IntegrationLibrary.SolarWinds.Exceptions;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    /// <summary>
    /// Checks responses being returned by the API for errors
    /// </summary>
    public class ResponseErrorChecker
    {
        /// <summary>
        /// Throws an exception if an invalid response was returned by a query
        /// </summary>
        /// <param name="response"></param>
        /// <param name="info"></param>
        public static void CheckQueryResponse(RestResponse<object> response, string info)
        {
            // A success status with no data still counts as an error for queries.
            if (IsSuccessful(response) && response.Data != null)
            {
                return;
            }

            CheckErrorResponse(response, info);
        }

        /// <summary>
        /// Throws an exception if an invalid response was returned by call returning void
        /// </summary>
        /// <param name="response"></param>
        /// <param name="info"></param>
        public static void CheckVoidResponse(RestResponse<object> response, string info)
        {
            if (IsSuccessful(response))
            {
                return;
            }

            CheckErrorResponse(response, info);
        }

        /// <summary>
        /// Throws an exception if an invalid response was returned by a call returning bool
        /// </summary>
        /// <param name="response"></param>
        /// <param name="info"></param>
        public static void CheckBoolResponse(RestResponse<object> response, string info)
        {
            if (IsSuccessful(response))
            {
                // Success alone is not enough; the body must be the JSON literal true. A false
                // reply goes to the error path even with a 2xx status.
                if (response.Data is JsonElement _jsonElement && _jsonElement.ValueKind == JsonValueKind.True)
                {
                    return;
                }
            }

            CheckErrorResponse(response, info);
        }

        /// <summary>
        /// Throws an exception if an invalid response was returned by a call returning a string
        /// </summary>
        /// <param name="response"></param>
        /// <param name="info"></param>
        public static void CheckStringResponse(RestResponse<object> response, string info)
        {
            if (IsSuccessful(response))
            {
                // The body must be a JSON string, which Create then reads as the new object's URI.
                if (response.Data is JsonElement _jsonElement && _jsonElement.ValueKind == JsonValueKind.String)
                {
                    return;
                }
            }

            CheckErrorResponse(response, info);
        }

        /// <summary>
        /// Returns true if the REST response is from a call to a successful URI
        /// Returns false if there was a request failure or TCP error
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsSuccessful(RestResponse response)
        {
            // Completed means an HTTP reply was received; timeouts and connection errors give
            // another status and are never successful.
            return response.ResponseStatus == ResponseStatus.Completed && IsSuccessfulStatusCode(response.StatusCode);
        }

        private static bool IsSuccessfulStatusCode(HttpStatusCode responseCode)
        {
            var statusCode = (int)responseCode;
            // Redirect codes 3xx count as success as well. For example, 302 passes and 400 fails.
            return statusCode >= 200 && statusCode < 400;
        }

        private static void CheckErrorResponse(RestResponse response, string info)
        {
            var msgBuilder = new StringBuilder(info);
            // Solarwinds responses will often have a status code that is not HttpStatusCode.OK even when the call is successful
            // Hence we first check whether there was an error
            if (!IsSuccessfulStatusCode(response.StatusCode) && response.StatusCode != 0)
            {
                msgBuilder.Append($" {(int)response.StatusCode } {response.StatusDescription}.");
            }

            if (response.ErrorException != null)
            {
                // This message means an HTML page came back instead of JSON, so the raw page is
                // reported and the JSON error parse is skipped.
                if (IsDoctypeError(response))
                {
                    msgBuilder.Append(" " + response.Content + ".");
                    throw new SolarWindsServiceException(msgBuilder.ToString());
                }

                msgBuilder.Append(" " + GetErrorMessageChain(response.ErrorException) + ".");
            }

            // Solarwinds errors sometimes return content that cannot be deserialized
            // If it can be deserialized, additional information is returned
            // If it cannot be deserialized, the raw content is returned
            SolarWindsService.SolarWindsErrorResponse errorResponse = null;
            try
            {
                // Null content leaves errorResponse null, which still throws below with the text
                // gathered so far.
                if (response.Content != null)
                {
                    errorResponse = JsonSerializer.Deserialize<SolarWindsService.SolarWindsErrorResponse>(response.Content);
                }
            }
            catch (Exception)
            {
                // Content that is not the expected JSON is appended raw instead.
                if (!response.Content.IsNullOrEmpty())
                {
                    msgBuilder.Append(" " + response.Content + ".");
                }

                throw new SolarWindsServiceException(msgBuilder.ToString());
            }

            CheckErrorResponse(errorResponse, msgBuilder);
        }

        private static string GetErrorMessageChain(Exception ex)
        {
            StringBuilder exceptions = new StringBuilder(ex.Message);
            var innerException = ex.InnerException;
            while (innerException != null)
            {
                exceptions.Append(" " + innerException.Message);
                innerException = innerException.InnerException;
            }
            return exceptions.ToString();
        }

        /// <summary>
        /// Always throws; it only adds the optional server fields that are present.
        /// </summary>
        private static void CheckErrorResponse(SolarWindsService.SolarWindsErrorResponse response, StringBuilder msgBuilder)
        {
            if (response == null)
            {
                throw new SolarWindsServiceException(msgBuilder.ToString());
            }

            if (!response.Message.IsNullOrEmpty())
            {
                msgBuilder.Append(" Message: " + response.Message + ".");
            }

            if (!response.ExceptionType.IsNullOrEmpty())
            {
                msgBuilder.Append(" Exception Type: " + response.ExceptionType + ".");
            }

            if(!response.FullException.IsNullOrEmpty())
            {
                msgBuilder.Append(" Full Exception: " + response.FullException + ".");
            }

            throw new SolarWindsServiceException(msgBuilder.ToString());
        }

        private static bool IsDoctypeError(RestResponse response)
        {
            return response.ErrorMessage != null && !(response.ErrorMessage.IndexOf("'doctype' is an unexpected token", 0, StringComparison.InvariantCultureIgnoreCase) < 0);
        }
    }
}
