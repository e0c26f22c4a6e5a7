/*
 * Updates an existing entry on the chosen form from the activity's field inputs. The designer adds
 * a required Request ID and update inputs for the field types the configuration allows. At run
 * time the ID is read, echoed as the Request ID output, and used to update the entry with the
 * supplied values.
 */
using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Evmeto.BMC.Helix.Itsm.Core;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
    [Activity("Update Request", ShowFilters = false)]
    public class UpdateRequestActivity : HelixActivityBase
    {
        [ActivityOutput("Request ID", "The ID of the request that was created.")]
        public string RequestId { get; set; }

        protected override void DesignActivityCore(HelixDesignContext designer)
        {
            designer.AddInput("Request ID").Required();
            designer.AddInputsForUpdate(InputFieldTypes);
        }

        protected override void ExecuteActivityCore(HelixExecuteContext context)
        {
            RequestId = context.GetRequiredProperty<string>("Request ID");

            LogInfo($"Updating entry {RequestId} in '{FormName}'.");

            context.UpdateEntryUsingInputParameters(RequestId);

            LogInfo($"Updated entry {RequestId} in '{FormName}'.");
        }
    }
}
