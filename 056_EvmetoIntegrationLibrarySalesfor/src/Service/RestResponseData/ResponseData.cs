/*
 * Serves as the base for replies that carry Message and ErrorCode; Check passes them to
 * ErrorChecker, which throws SalesforceServiceException when either holds text.
 */
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData
{
    public class ResponseData : IResponseData, IErrorData
    {
        public string Message { get; set; }
        public string ErrorCode { get; set; }

        public virtual void Check(IRestRequest request)
        {
            ErrorChecker.Check(this, request);
        }
    }

    public static class ErrorChecker
    {
        public static void Check(IErrorData errorData, IRestRequest request)
        {
            var error = string.Empty;

            if (!errorData.ErrorCode.IsNullOrEmpty())
            {
                error = errorData.ErrorCode;
            }

            if (!errorData.Message.IsNullOrEmpty())
            {
                // With a message but no code the text starts with the separator: an empty code and
                // the message "bad" give "; bad", and with both set the result is "CODE; bad".
                error += "; " + errorData.Message;
            }

            // A code made only of spaces, with no message, trims to empty, so it does not throw.
            if (!error.Trim().IsNullOrEmpty())
            {
                throw new SalesforceServiceException("REST request error for resource [{0}]: {1}.".FormatWith(request.Resource, error));
            }
        }
    }
}
