/*
 * Holds the counters read from a limits reply, each as a maximum and remaining pair; error
 * checking is inherited unchanged from ResponseData.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData
{
    public class Limits : ResponseData, ILimits
    {
        public LimitInfo DailyApiRequests { get; set; }
        public LimitInfo DailyAsyncApexExecutions { get; set; }
        public LimitInfo DailyBulkApiBatches { get; set; }
        public LimitInfo DataStorageMB { get; set; }
    }

    public class LimitInfo
    {
        public int Max { get; set; }
        public int Remaining { get; set; }
    }
}
