/*
 * Declares the contracts for deserialized REST replies: the error fields, a Check step that
 * validates a reply against the request that produced it, and the limit counters.
 */
using RestSharp;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData
{
    public interface IErrorData
    {
        string Message { get; set; }

        string ErrorCode { get; set; }
    }

    public interface IResponseData
    {
        void Check(IRestRequest request);
    }

    public interface ILimits
    {
        LimitInfo DailyApiRequests { get; set; }

        LimitInfo DailyAsyncApexExecutions { get; set; }
        
        LimitInfo DailyBulkApiBatches { get; set; }

        LimitInfo DataStorageMB { get; set; }
    }
}
