/*
 * Validates an identification-and-reconciliation response in the same order as the other checkers.
 * The base class rejects transport errors, then this class checks the ServiceNow error object and
 * requires a non-null Result string. The checked Data is returned.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public class IdentifyReconcileResponseChecker : ResponseCheckerBase
    {
        private IdentifyReconcileResponseChecker(IRestResponse response) : base(response)
        {
        }

        public static IdentifyReconcileResponse CheckResponse(IRestResponse<IdentifyReconcileResponse> response)
        {
            (new IdentifyReconcileResponseChecker(response)).CheckResponse();

            return response.Data;
        }

        protected override void CheckServiceNowResponse(IRestResponse response)
        {
            // The cast holds because the private constructor is reached only from CheckResponse,
            // with the typed response.
            var identifyReconcileResponse = (IRestResponse<IdentifyReconcileResponse>)response;
            CheckServiceNowError(identifyReconcileResponse, identifyReconcileResponse.Data?.Error);
            CheckServiceNowResult(identifyReconcileResponse);
        }

        private static void CheckServiceNowResult(IRestResponse<IdentifyReconcileResponse> response)
        {
            // An empty string Result passes; only a null Result or a null Data throws.
            if (response.Data?.Result == null)
            {
                throw new ServiceNowClientException("The response from ServiceNow did not contain any record data. Please ensure that the values and/or filters that you submitted are valid.");
            }
        }
    }
}
