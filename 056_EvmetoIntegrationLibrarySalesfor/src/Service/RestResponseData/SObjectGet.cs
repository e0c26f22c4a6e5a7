/*
 * Models the reply to a record fetch; Check runs the shared error test, then throws
 * SalesforceServiceException when the reply's Id is null or empty.
 */
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData
{
    public class SObjectGet : ResponseData
    {
        public string Id { get; set; }

        public override void Check(IRestRequest request)
        {
            base.Check(request);

            if (Id.IsNullOrEmpty())
            {
                throw new SalesforceServiceException("Error retrieving object");
            }
        }
    }
}
