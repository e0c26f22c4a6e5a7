/*
 * Implements the event query. Designer filters, not free inputs, define what is selected, so
 * execution hands the request's filter collection to the execution context along with the cell,
 * the event class and the query timeout. No optional inputs are taken, and an empty ActivityInputs
 * is passed in their place.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.CreateEvent;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    [Activity(
        "Get Event", 
        ShowFilters = true, 
        ShowInputs = false)]
    public class GetEventActivity : ActivityBase
    {
        protected override string ActivityName => "Get Event";

        protected override void DesignActivity(IActivityDesigner designer, string cellName)
        {
            CreateDesignContext().Design(cellName, designer);
        }

        protected override void RedesignActivity(IActivityDesigner designer, IRedesignRequest request, string cellName)
        {
            CreateDesignContext().Redesign(cellName, designer, request);
        }

        private GetEventDesignContext CreateDesignContext()
        {
            return new GetEventDesignContext(Config.WebServiceConfig);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response, IActivityLogger logger, string cellName)
        {
            using (var context = CreateExecContext(logger, request.Filters, response))
            {
                var requiredInputs = BuildRequiredInputs(request, cellName);
                context.ExecuteActivity(requiredInputs, new ActivityInputs(), ActivityName);
            }
        }

        private GetEventExecutionContext CreateExecContext(IActivityLogger logger, IFilterCollection filters, IActivityResponse response)
        {
            var publisher = new DataPublisher(response, IsConfigInput);
            // Filters are passed through untranslated; the execution context turns them into
            // criteria for whichever cell the attempt targets.
            return new GetEventExecutionContext(Config.WebServiceConfig, logger, filters, publisher);
        }

        private GetEventInputs BuildRequiredInputs(IActivityRequest request, string cellName)
        {
            var eventClass = GetInputValueAsString("Event Class", request);
            // The query timeout comes from the connection settings, not from an activity input;
            // GetEventInputs stores it as text.
            return new GetEventInputs(cellName, eventClass, Config.QueryTimeout);
        }
    }
}
