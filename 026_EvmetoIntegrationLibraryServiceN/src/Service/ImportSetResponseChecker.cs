/*
 * Validates an import set insert response. After the transport and ServiceNow error checks, it
 * requires a Result list and turns every row whose Status is "error" into one combined exception.
 * Otherwise the checked Data is returned.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public class ImportSetResponseChecker : ResponseCheckerBase
    {
        private ImportSetResponseChecker(IRestResponse response) : base(response)
        {
        }

        public static InsertImportSetResponse CheckResponse(IRestResponse<InsertImportSetResponse> response)
        {
            (new ImportSetResponseChecker(response)).CheckResponse();

            return response.Data;
        }

        protected override void CheckServiceNowResponse(IRestResponse response)
        {
            // The cast holds because CheckResponse is the only caller of the constructor.
            var importSetResponse = (IRestResponse<InsertImportSetResponse>)response;
            CheckServiceNowError(importSetResponse, importSetResponse.Data?.Error);
            CheckServiceNowResult(importSetResponse);
        }

        private static void CheckServiceNowResult(IRestResponse<InsertImportSetResponse> response)
        {
            if (response.Data?.Result == null)
            {
                throw new ServiceNowClientException("The response from ServiceNow did not contain any record data. Please ensure that the values and/or filters that you submitted are valid.");
            }

            var errors = new List<string>();
            foreach (var details in response.Data.Result)
            {
                // Exact, case-sensitive match; rows with any other status, including null, are
                // ignored.
                if (details.Status == "error")
                {
                    errors.Add($"{details.TransformMap} error. Error message: {details.ErrorMessage}. Status message: {details.StatusMessage}.");
                }
            }

            if (errors.Count > 0)
            {
                // Example: two failing rows produce a single exception whose message holds both
                // sentences, separated by a space. An empty Result list passes.
                throw new ServiceNowClientException(string.Join(" ", errors));
            }
        }
    }
}
