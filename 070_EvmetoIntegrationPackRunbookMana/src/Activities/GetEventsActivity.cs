using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities
{
    /// <summary>
    /// Event segment used to obtain event data from SCO
    /// </summary>
    [Activity("Get Events", ShowFilters = true, ShowInputs = false)]
    public class GetEventsActivity : RunbookManagementActivity
    {
        [ActivityOutput("Event Count", "The number of events that were retrieved")]
        public int EventCount { get; private set; }

        /// <summary>
        /// Filters are available only on EventData properties.
        /// </summary>
        protected override void Design(IDesignContext context)
        {            
            // Can't filter by MessageData or RunbookData, those OData references aren't collections and can't be joined
            // None of the status properties are suitable for filtering (they use ints)
            context.AddCorrelatedData(typeof (EventData));
        }

        protected override void Execute(IExecutionContext context)
        {            
            this.EventCount = context.GetEvents();
        }
    }
}
