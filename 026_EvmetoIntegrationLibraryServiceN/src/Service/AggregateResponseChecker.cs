/*
 * Validates an aggregate API response in a fixed order. ResponseCheckerBase first rejects
 * transport errors, then this class checks the ServiceNow error object and requires a non-null
 * Result, and Data is returned only when all of these pass.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public class AggregateResponseChecker : ResponseCheckerBase
    {
        private AggregateResponseChecker(IRestResponse response)
            : base(response)
        {
        }

        public static AggregateApiResponse CheckResponse(IRestResponse<AggregateApiResponse> response)
        {
            (new AggregateResponseChecker(response)).CheckResponse();

            return response.Data;
        }

        protected override void CheckServiceNowResponse(IRestResponse response)
        {
            // The cast holds because the only constructor call passes an
            // IRestResponse<AggregateApiResponse>.
            var aggregateResponse = (IRestResponse<AggregateApiResponse>)response;
            CheckServiceNowError(aggregateResponse, aggregateResponse.Data?.Error);
            CheckServiceNowResult(aggregateResponse);
        }

        private static void CheckServiceNowResult(IRestResponse<AggregateApiResponse> response)
        {
            // A null Data and a null Result both throw here.
            if (response.Data?.Result == null)
            {
                throw new ServiceNowClientException(
                    "The response from ServiceNow did not contain any record data. Please ensure that the values and/or filters that you submitted are valid.");
            }
        }
    }
}
