/*
 * Updates one existing event, identified by mc_ueid and event class, in a cell as an Orchestrator
 * activity. Design and redesign use a design context built from the web service configuration.
 * Execution follows the same flow as SetEventStatusActivity: a publisher over the response,
 * required plus optional inputs, and a disposable execution context that runs them.
 */
using System.Globalization;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.UpdateEvent;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    [Activity("Update Event", ShowFilters = false)]
    public class UpdateEventActivity : ActivityWithOptionalInputs
    {
        protected override string ActivityName
        {
            get { return "Update Event"; }
        }

        protected override void DesignActivity(IActivityDesigner designer, string cellName)
        {
            CreateDesignContext().Design(cellName, designer);
        }

        protected override void RedesignActivity(IActivityDesigner designer, IRedesignRequest request, string cellName)
        {
            CreateDesignContext().Redesign(cellName, designer, request);
        }

        private UpdateEventDesignContext CreateDesignContext()
        {
            return new UpdateEventDesignContext(Config.WebServiceConfig);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response, IActivityLogger logger, string cellName)
        {
            // The context is disposed at the end of the run, even when execution throws.
            using (var execContext = CreateExecContext(logger,  response))
            {
                var requiredInputs = BuildRequiredInputs(request, cellName);
                var optionalInputs = BuildOptionalInputs(request);

                execContext.ExecuteActivity(requiredInputs, optionalInputs, ActivityName);
            }
        }

        private UpdateEventExecutionContext CreateExecContext(IActivityLogger logger, IActivityResponse response)
        {
            var publisher = new DataPublisher(response, IsConfigInput);
            
            return new UpdateEventExecutionContext(Config.WebServiceConfig, logger, publisher);
        }

        /// <summary>
        /// The argument order is mc_ueid, cell, event class, cell response timeout, then query
        /// timeout. The timeouts become invariant-culture strings, so 30 is passed as "30".
        /// </summary>
        private UpdateEventInputs BuildRequiredInputs(IActivityRequest request, string cellName)
        {
            return new UpdateEventInputs(
                GetInputValueAsString("mc_ueid", request),
                cellName,
                GetInputValueAsString("Event Class", request),
                Config.CellResponseTimeout.ToString(CultureInfo.InvariantCulture),
                Config.QueryTimeout.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Only these two names are required. Every other name, status included, returns false.
        /// </summary>
        protected override bool IsRequiredInput(string inputName)
        {
            return (inputName == "Event Class" || inputName == "mc_ueid");
        }
    }
}
