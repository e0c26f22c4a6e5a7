/*
 * Response body holding a single string Result plus the inherited Error object.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public sealed class IdentifyReconcileResponse : ServiceNowResponseBase
    {
        public string Result { get; set; }
    }
}
