/*
 * Appends a history entry to a request. It takes the Request ID and the Action text as inputs and
 * publishes the fields of the created history record.
 */
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity("Create Request History", ShowFilters = false)]
    public sealed class CreateRequestHistoryActivity : ActivityBase
    {
        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Request ID");
            context.AddProperty("Action");
            context.AddOutputsFor<AutomationRequestHistory>();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            int requestId = context.GetRequestId();
            LogInfo($"Adding history to request {requestId} ...");

            var action = context.GetValueOrThrow<string>("Action");
            // The Action value passes through the history-message check, and the check's return
            // value is what gets stored.
            var history = context.AddHistory(requestId, Ensure.String.IsValidHistoryMessage(action, "Action"));

            context.Publish(history);
            LogInfo($"Added history to request {requestId}");
        }
    }
}
