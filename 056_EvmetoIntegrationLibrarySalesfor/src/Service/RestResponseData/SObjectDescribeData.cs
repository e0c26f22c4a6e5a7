/*
 * Describe reply that reuses the object schema model, so it derives from ObjectInfo and declares
 * its own error fields rather than inheriting ResponseData's. Check runs the shared error test,
 * then requires a non-null field list.
 */
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData
{
    public class SObjectDescribeData : Schema.SObject.ObjectInfo, IResponseData, IErrorData
    {
        public string Message { get; set; }
        public string ErrorCode { get; set; }

        public void Check(IRestRequest request)
        {
            ErrorChecker.Check(this, request);

            if (Fields == null)
            {
                throw new SalesforceServiceException("Error retrieving SObject fields for resource [{0}].".FormatWith(request.Resource));
            }
        }
    }
}
