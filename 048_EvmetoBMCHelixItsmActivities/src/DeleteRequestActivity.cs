using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
	/// <summary>
	/// Represents an activity that deletes a request.
	/// </summary>
    [Activity("Delete Request", ShowFilters = false)]
	public class DeleteRequestActivity : HelixActivityBase
	{
		/// <summary>
		/// Gets or sets the request ID to delete.
		/// </summary>
		/// <value>The request ID to delete.</value>
		[ActivityInput("Request ID")]
		[ActivityOutput("Request ID", "The ID of the request that was deleted.")]
		public string RequestId { get; set; }

        /// <summary>
        /// Executes the activity within the specified <paramref name="context"/>.
        /// </summary>
        /// <param name="context">The context in which the activity should be resolved.</param>
        protected override void ExecuteActivityCore(HelixExecuteContext context)
        {
            LogInfo($"Deleting entry {RequestId} from '{FormName}'.");

            // An empty ID is rejected before any server call so that it can never be passed on to
            // the delete.
            RequestId.ThrowIfNullOrEmpty(() => MissingPropertyException("Request ID"));
            // Deletes with no extra options.
            context.RemoveEntry(RequestId);

            LogInfo($"Deleted entry {RequestId} from '{FormName}'.");
        }
    }
}
