/*
 * Models one page of query results, with total size, done flag and next-page URL. Check runs the
 * shared error test first, then rejects a reply whose record list is null; an empty list still
 * passes.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using RestSharp;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData
{
    internal class QueryResponse<T> : ResponseData
    {
        public uint TotalSize { get; set; }
        public bool Done { get; set; }
        public string NextRecordsUrl { get; set; }
        public List<T> Records { get; set; }

        public override void Check(IRestRequest request)
        {
            base.Check(request);

            if (Records == null)
            {
                throw new SalesforceServiceException("Error retrieving query results for resource [{0}].".FormatWith(request.Resource));
            }
        }
    }
}
