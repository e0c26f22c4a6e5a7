/*
 * Approves one Automation Portal request. At design time it asks for a Request ID and declares the
 * request's fields as outputs. At run time it approves that ID through the request client, then
 * publishes the request returned by the approval.
 */
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity("Approve Request", ShowFilters = false)]
    public sealed class ApproveRequestActivity : ActivityBase
    {
        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Request ID");
            context.AddOutputsFor<AutomationRequest>();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            int requestId = context.GetRequestId();
            LogInfo($"Approving request {requestId} ...");

            AutomationRequest request = context.Requests.Approve(requestId);

            context.Publish(request);
            LogInfo($"Approved request {requestId}");
        }
    }
}
