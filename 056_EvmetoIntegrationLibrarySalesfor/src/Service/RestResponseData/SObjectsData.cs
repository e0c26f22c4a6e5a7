/*
 * Models the object-list reply; Check runs the shared error test, then throws when the SObjects
 * list is null, while an empty list passes.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData
{
    public class SObjectsData : ResponseData
    {
        public List<Schema.SObject.ObjectInfo> SObjects { get; set; }

        public override void Check(IRestRequest request)
        {
            base.Check(request);

            if (SObjects == null)
            {
                throw new SalesforceServiceException("Error retrieving SObjects for resource [{0}].".FormatWith(request.Resource));
            }
        }
    }
}
