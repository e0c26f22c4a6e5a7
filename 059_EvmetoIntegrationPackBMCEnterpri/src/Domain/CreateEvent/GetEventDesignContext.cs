/*
 * Builds the designer inputs and outputs for the event query. The Event Class picker is filled
 * from the classes known to the cell and has redesign enabled, so choosing a class rebuilds the
 * activity's properties.
 */
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.CreateEvent
{
    public class GetEventDesignContext : DesignContextForActivityWithFilters
    {
        public GetEventDesignContext(WebServiceConfig config)
            : base(config)
        {
        }

        public GetEventDesignContext(IImpactManagerService impactManagerService)
            : base(impactManagerService)
        {
        }

        protected override void DesignRequiredProperties(string cellName, IActivityDesigner designer)
        {
            designer.AddInput("Event Class")
                .WithListBrowser(GetEventClasses(cellName))
                .WithDefaultValue("EVENT")
                .WithRedesign();

            designer.AddOutput("Event Class");
        }

        /// <summary>
        /// On redesign the picker keeps the class just chosen, and the class name, event count and
        /// executing-cell outputs are added; the first design adds only the Event Class output.
        /// </summary>
        protected override void RedesignRequiredProperties(string cellName, string eventClass, IActivityDesigner designer)
        {
            designer.AddInput("Event Class")
                .WithListBrowser(GetEventClasses(cellName))
                .WithDefaultValue(eventClass)
                .WithRedesign();

            designer.AddOutput("Event Class");
            designer.AddOutput("ClassName");
            designer.AddOutput("Event Count");
            designer.AddOutput("Execution Cell Name");
        }
    }
}
