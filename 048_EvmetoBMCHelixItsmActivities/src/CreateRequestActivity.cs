using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
	/// <summary>
	/// Represents an activity that creates a new request.
	/// </summary>
    [Activity("Create Request", ShowFilters = false)]
    public class CreateRequestActivity : HelixActivityBase
	{
		/// <summary>
		/// Gets or sets the request ID of the created request.
		/// </summary>
		/// <value>The request ID.</value>
		[ActivityOutput("Request ID", "The ID of the request that was created.")]
		public string RequestId { get; private set; }

        protected override void DesignActivityCore(HelixDesignContext designer)
        {
            designer.AddInputsForCreate(InputFieldTypes);
        }

        /// <summary>
        /// Executes the activity within the specified <paramref name="context"/>.
        /// </summary>
        /// <param name="context">The context in which the activity should be resolved.</param>
        protected override void ExecuteActivityCore(HelixExecuteContext context)
        {
            LogInfo($"Creating entry for '{FormName}'.");

            // Every input from the request goes to the mapper, and the returned ID becomes the
            // "Request ID" output.
            RequestId = context.CreateEntryUsingInputParameters();
            
            LogInfo($"Created entry {RequestId} for '{FormName}'.");
        }
    }
}
