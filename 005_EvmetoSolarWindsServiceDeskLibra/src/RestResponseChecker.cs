/*
 * Turns each RestSharp response into either a result or a SolarWindsServiceException whose text
 * comes from ErrorMessageBuilder. The create and upload checks first require a completed call with
 * a 2xx or 3xx status, then a positive long id field in the body. The delete check instead looks
 * for the record id in the deleted_ids array of the body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using RestSharp;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    public class RestResponseChecker
    {
        public static long CheckCreateRecordResponse(string requestUrl, IRestResponse<Dictionary<string, object>> response)
        {
            CheckResponse(requestUrl, response);

            var recordId = GetRecordId(response);

            // GetRecordId returns 0 for a missing body, a missing id key, or an id that was not
            // deserialized as a long, so all of these reach the exception below.
            if (recordId > 0)
            {
                return recordId;
            }

            var message = "REST response did not contain valid Record ID.";
            throw new SolarWindsServiceException(ErrorMessageBuilder.BuildErrorMessage(requestUrl, response, message));
        }

        public static void CheckResponse(string requestUrl, IRestResponse response)
        {
            if (IsSuccessful(response))
            {
                return;
            }

            var message = "REST request error.";
            throw new SolarWindsServiceException(ErrorMessageBuilder.BuildErrorMessage(requestUrl, response, message));
        }

        private static bool IsSuccessful(IRestResponse response)
        {
            // Completed means the HTTP exchange finished, so timeouts and connection errors fail
            // here before the status code is considered.
            return response.ResponseStatus == ResponseStatus.Completed && IsSuccessfulStatusCode(response.StatusCode);
        }

        private static bool IsSuccessfulStatusCode(HttpStatusCode responseCode)
        {
            // Accepts 200 through 399: a 302 passes, while 400 and 0 fail.
            return (int)responseCode >= 200 && (int)responseCode < 400;
        }

        private static long GetRecordId(IRestResponse<Dictionary<string, object>> response)
        {
            object recordIdVal = null;
            if (response?.Data?.TryGetValue("id", out recordIdVal) == true && recordIdVal is long)
            {
                return (long)recordIdVal;
            }

            return 0;
        }

        public static void CheckDeleteRecordResponse(string requestUrl, IRestResponse<Dictionary<string, object>> response, long recordId)
        {
            object deletedIdsVal = null;
            if (response?.Data?.TryGetValue("deleted_ids", out deletedIdsVal) == true)
            {
                var deletedIds = deletedIdsVal as JsonArray;
                // Contains uses object equality, so an element matches only if it is a boxed long
                // equal to recordId. A missing key, or a deleted_ids value that is not a
                // JsonArray, also leads to the exception.
                if (deletedIds != null && deletedIds.Contains(recordId))
                {
                    return;
                }
            }

            var message = "REST response did not contain valid Record ID.";
            throw new SolarWindsServiceException(ErrorMessageBuilder.BuildErrorMessage(requestUrl, response, message));
        }

        public static long CheckUploadAttachmentResponse(string requestUrl, IRestResponse<Dictionary<string, object>> response)
        {
            CheckResponse(requestUrl, response);

            var recordId = GetRecordId(response);

            if (recordId > 0)
            {
                return recordId;
            }

            var message = "REST response did not contain valid Record ID.";
            throw new SolarWindsServiceException(ErrorMessageBuilder.BuildErrorMessage(requestUrl, response, message));
        }
    }
}
