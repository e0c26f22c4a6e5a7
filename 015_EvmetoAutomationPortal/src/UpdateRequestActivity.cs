/*
 * Updates a portal request's message, runbook owner and, optionally, its state with a reason, then
 * publishes the updated request. The current request is fetched first only to decide whether a
 * rejection needs a reason.
 */
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity(Name="Update Request", ShowFilters = false)]
    public sealed class UpdateRequestActivity : ActivityBase
    {
        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Request ID");
            context.AddProperty("Message").NotRequired();
            context.AddProperty("Runbook Owner").NotRequired();

            context.AddProperty("Request State")
                .WithListBrowser(AutomationRequest.States)
                .NotRequired();

            context.AddProperty("State Reason").NotRequired();

            context.AddOutputsFor<AutomationRequest>();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            int requestId = context.GetRequestId();
            var request = context.Requests.Get(requestId, false);

            var updateData = new UpdateRequestData
            {
                Message = context.GetValueOrDefault("Message", (string)null),
                RunbookOwner = context.GetValueOrDefault("Runbook Owner", (string)null)
            };

            var state = context.GetValueOrDefault("Request State", (string)null);

            // State and its reason are set only when a state was chosen; otherwise both stay unset
            // in the update data.
            if(!string.IsNullOrEmpty(state))
            {
                // The text must parse as a known request state, giving the enum value compared
                // below.
                var requestState = Ensure.String.IsValidRequestState(state, "Request State");
                updateData.State = requestState;
                // Example: with state Rejected on a request whose MustSetRejectReason is true,
                // State Reason is read with GetValueOrThrow; in any other case it is read as
                // optional.
                updateData.StateReason = requestState == RequestState.Rejected && request.MustSetRejectReason ? context.GetValueOrThrow<string>("State Reason") : context.GetValueOrDefault("State Reason", (string)null);
            }

            LogInfo(string.Format("Updating request {0} ...", requestId));

            var updated = context.Requests.Update(requestId, updateData);
            context.Publish(updated);

            LogInfo(string.Format("Updated request {0}", requestId));
        }
    }
}
