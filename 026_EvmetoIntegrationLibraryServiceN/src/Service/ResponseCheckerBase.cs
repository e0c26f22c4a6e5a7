/*
 * Base for the response checkers. CheckResponse first rejects transport-level failures, then calls
 * the subclass hook for ServiceNow-level checks. Subclasses share FormatErrorMessage and
 * CheckServiceNowError, which build messages naming the request resource and status code. Check
 * failures are raised as ServiceNowClientException.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public abstract class ResponseCheckerBase
    {
        private readonly IRestResponse _response;

        protected ResponseCheckerBase(IRestResponse response)
        {
            _response = response ?? throw new NullReferenceException("REST request error. Response cannot be NULL");
        }

        public virtual void CheckResponse()
        {
            // Transport checks come first because the subclass checks read Data, which may be null
            // or partial when RestSharp recorded an ErrorException.
            CheckRestResponse(_response);
            CheckServiceNowResponse(_response);
        }

        private static void CheckRestResponse(IRestResponse response)
        {
            if (response.ErrorException == null)
            {
                return;
            }

            var message = FormatErrorMessage(response) + $" Exception: {response.ErrorException.Message}.";

            // An InvalidCastException gets the raw response content appended so the unexpected
            // body is visible.
            if (response.ErrorException is InvalidCastException)
            {
                throw new ServiceNowClientException(message + $" Response content: {response.Content}");
            }

            // Example: a ContentType of "text/html; charset=utf-8" matches case-insensitively. A
            // null ContentType or Content makes that comparison null, which is not >= 0, so that
            // side is false.
            if (IsHtmlResponse(response) || IsDoctypeError(response))
            {
                throw new ServiceNowClientException(message + $" HTML content: {response.Content}");
            }

            throw new ServiceNowClientException(message);
        }

        protected abstract void CheckServiceNowResponse(IRestResponse response);

        protected internal static string FormatErrorMessage(IRestResponse response)
        {
            // StatusCode is an HttpStatusCode, so defined codes print by name, e.g. NotFound.
            return $"REST request error for resource: {response.Request.Resource}. Response status code: {response.StatusCode}.";
        }

        private static bool IsHtmlResponse(IRestResponse response)
        {
            return response.ContentType?.IndexOf("text/HTML", 0, StringComparison.InvariantCultureIgnoreCase) >= 0
                   || response.Content?.IndexOf("<!DOCTYPE html", 0, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        private static bool IsDoctypeError(IRestResponse response)
        {
            return response.ErrorMessage?.IndexOf("'doctype' is an unexpected token", 0, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        protected static void CheckServiceNowError(IRestResponse response, IReadOnlyDictionary<string, string> error)
        {
            // A response without an error object passes. With one, this always throws, even when
            // it has neither key, giving e.g. "... Message: X. Detail: Y."
            if (error == null)
            {
                return;
            }

            var message = FormatErrorMessage(response);
            if (error.ContainsKey("message"))
            {
                message += $" Message: {error["message"]}.";
            }
            if (error.ContainsKey("detail"))
            {
                message += $" Detail: {error["detail"]}.";
            }

            throw new ServiceNowClientException(message);
        }
    }
}
