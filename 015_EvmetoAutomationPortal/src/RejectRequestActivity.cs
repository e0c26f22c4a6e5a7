/*
 * Rejects one portal request, first fetching it to check whether the portal demands a reason, then
 * publishes the updated request.
 */
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity(Name = "Reject Request", ShowFilters = false)]
    public sealed class RejectRequestActivity : ActivityBase
    {
        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Request ID");
            context.AddProperty("Reason").NotRequired();
            context.AddOutputsForCollectionOf<AutomationRequest>();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            int requestId = context.GetRequestId();
            AutomationRequest request = context.Requests.Get(requestId, false);
            string rejectReason = context.GetValueOrDefault("Reason", (string)null);

            // Reason is optional in the designer but becomes mandatory when the request's
            // MustSetRejectReason is true.
            if (request.MustSetRejectReason && string.IsNullOrEmpty(rejectReason))
            {
                throw ExceptionFactory.MissingPropertyException("Reason");
            }

            LogInfo(string.Format("Rejecting request {0} ...", requestId));

            // When no reason is required, a null reason is passed through as is.
            var updated = context.Requests.Reject(requestId, rejectReason);
            context.Publish(updated);

            LogInfo(string.Format("Rejected request {0}", requestId));
        }
    }
}
