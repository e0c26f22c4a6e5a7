/*
 * Sets the status of one existing event in a cell as an Orchestrator activity. Design and redesign
 * use a design context built from the web service configuration. Execution creates a publisher
 * over the response and gathers the required and optional inputs. It hands both to an execution
 * context, which is disposed when the run ends.
 */
using System.Globalization;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.SetEventStatus;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    [Activity("Set Event Status", ShowFilters = false)]
    public class SetEventStatusActivity : ActivityWithOptionalInputs
    {
        protected override string ActivityName
        {
            get { return "Set Event Status"; }
        }

        protected override void DesignActivity(IActivityDesigner designer, string cellName)
        {
            CreateDesignContext().Design(cellName, designer);
        }

        protected override void RedesignActivity(IActivityDesigner designer, IRedesignRequest request, string cellName)
        {
            CreateDesignContext().Redesign(cellName, designer, request);
        }

        private SetEventStatusDesignContext CreateDesignContext()
        {
            return new SetEventStatusDesignContext(Config.WebServiceConfig);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response, IActivityLogger logger, string cellName)
        {
            using (var execContext = CreateExecContext(logger, response))
            {
                // The cell comes from the cellName parameter, not from the request inputs.
                var requiredInputs = BuildRequiredInputs(request, cellName);
                var optionalInputs = BuildOptionalInputs(request);

                execContext.ExecuteActivity(requiredInputs, optionalInputs, ActivityName);
            }
        }

        private SetEventStatusExecutionContext CreateExecContext(IActivityLogger logger, IActivityResponse response)
        {
            var publisher = new DataPublisher(response, IsConfigInput);
            
            return new SetEventStatusExecutionContext(Config.WebServiceConfig, logger, publisher);
        }

        /// <summary>
        /// The argument order is status, mc_ueid, cell, event class, cell response timeout, then
        /// query timeout. Both timeouts are formatted with the invariant culture, so a value of 30
        /// becomes "30" whatever the machine locale.
        /// </summary>
        private SetEventStatusInputs BuildRequiredInputs(IActivityRequest request, string cellName)
        {
            return new SetEventStatusInputs(
                GetInputValueAsString("status", request),
                GetInputValueAsString("mc_ueid", request),
                cellName,
                GetInputValueAsString("Event Class", request),
                Config.CellResponseTimeout.ToString(CultureInfo.InvariantCulture),
                Config.QueryTimeout.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Names exactly the three inputs that BuildRequiredInputs reads and returns false for
        /// every other name.
        /// </summary>
        protected override bool IsRequiredInput(string inputName)
        {
            return (inputName == "Event Class" || inputName == "mc_ueid" || inputName == "status");
        }
    }
}
