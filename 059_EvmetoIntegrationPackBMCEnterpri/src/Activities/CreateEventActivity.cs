/*
 * Implements event creation. Design and redesign go to a design context built from the
 * connection's web-service settings. Execution collects the four required fields and any extra
 * inputs and passes both to an execution context that is disposed after each attempt, so a
 * backup-cell retry builds a fresh one.
 */
using System.Globalization;

using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.CreateEvent;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    [Activity(
        "Create Event", 
        ShowFilters = false)]
    public class CreateEventActivity : ActivityWithOptionalInputs
    {
        protected override string ActivityName => "Create Event";

        protected override void DesignActivity(IActivityDesigner designer, string cellName)
        {
            CreateDesignContext().Design(cellName, designer);
        }

        protected override void RedesignActivity(IActivityDesigner designer, IRedesignRequest request, string cellName)
        {
            CreateDesignContext().Redesign(cellName, designer, request);
        }

        private CreateEventDesignContext CreateDesignContext()
        {
            return new CreateEventDesignContext(Config.WebServiceConfig);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response, IActivityLogger logger, string cellName)
        {
            using (var context = CreateExecContext(response, logger))
            {
                var requiredInputs = BuildRequiredInputs(request, cellName);
                var optionalInputs = BuildOptionalInputs(request);
                context.ExecuteActivity(requiredInputs, optionalInputs, ActivityName);
            }
        }

        private CreateEventExecutionContext CreateExecContext(IActivityResponse response, IActivityLogger logger)
        {
            // The publisher is given IsConfigInput, the same test that keeps connection settings
            // out of published inputs.
            var publisher = new DataPublisher(response, IsConfigInput);
            return new CreateEventExecutionContext(Config.WebServiceConfig, logger, publisher);
        }

        private CreateEventInputs BuildRequiredInputs(IActivityRequest request, string cellName)
        {
            var eventClass =  GetInputValueAsString("Event Class", request);
            var msg =  GetInputValueAsString("msg", request);
            var severity = GetInputValueAsString("severity", request);
            var priority = GetInputValueAsString("mc_priority", request);            

            // The cell response timeout travels as invariant text, so 6 becomes "6"; cellName is
            // whichever cell this attempt targets, which may be the backup.
            return new CreateEventInputs(cellName, eventClass, Config.CellResponseTimeout.ToString(CultureInfo.InvariantCulture), msg, severity, priority);
        }

        /// <summary>
        /// Must list exactly the names read in BuildRequiredInputs; a name missing here would also
        /// be collected by BuildOptionalInputs and sent a second time as an optional input.
        /// </summary>
        protected override bool IsRequiredInput(string inputName)
        {
            return inputName == "Event Class" ||
                   inputName == "msg" ||
                   inputName == "severity" ||
                   inputName == "mc_priority";
        }    
    }
}
