/*
 * Validates a Table API response like the other checkers, but lets the caller skip the Result
 * requirement. The transport and ServiceNow error checks always run; the non-null Result check
 * runs only when checkResult is true, the default.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public class TableApiResponseChecker : ResponseCheckerBase
    {
        private readonly bool _checkResult;

        private TableApiResponseChecker(IRestResponse response, bool checkResult) : base(response)
        {
            _checkResult = checkResult;
        }

        public static TableApiResponse CheckResponse(IRestResponse<TableApiResponse> response, bool checkResult = true)
        {
            (new TableApiResponseChecker(response, checkResult)).CheckResponse();

            return response.Data;
        }

        protected override void CheckServiceNowResponse(IRestResponse response)
        {
            var tableResponse = (IRestResponse<TableApiResponse>)response;
            // The error object is checked before the result, so a ServiceNow error message is
            // reported instead of the generic missing-data text.
            CheckServiceNowError(tableResponse, tableResponse.Data?.Error);
            CheckServiceNowResult(tableResponse);
        }

        private void CheckServiceNowResult(IRestResponse<TableApiResponse> response)
        {
            // With checkResult false, a null Result or null Data passes and CheckResponse returns
            // that Data.
            if (!_checkResult)
            {
                return;
            }

            if (response.Data?.Result == null)
            {
                throw new ServiceNowClientException("The response from ServiceNow did not contain any record data. Please ensure that the values and/or filters that you submitted are valid.");
            }
        }
    }
}
