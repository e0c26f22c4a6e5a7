/*
 * Deletes one portal request named by the Request ID input, logging before and after, and exposes
 * that ID as the Request ID output.
 */
using EnsureThat;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity(Name = "Delete Request", ShowFilters = false)]
    public sealed class DeleteRequestActivity : ActivityBase
    {
        [ActivityOutput("Request ID", "The ID of the Automation Portal request that was deleted.")]
        public int RequestId { get; private set; }

        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Request ID");
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            RequestId = context.GetRequestId();
            LogInfo(string.Format("Deleting request {0} ...", RequestId));

            // The second log line is written only when Delete returns without throwing.
            context.Requests.Delete(RequestId, false);

            LogInfo(string.Format("Deleted request {0}", RequestId));
        }
    }
}
