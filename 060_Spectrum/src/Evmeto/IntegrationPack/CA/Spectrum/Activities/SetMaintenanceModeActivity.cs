/*
 * Puts the selected model into the chosen maintenance mode state. The model handle comes from a
 * named runtime input that the model browser adds at design time, and the state comes from the
 * activity's own property.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.CA.Spectrum.Domain;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [Activity("Set Maintenance Mode", ShowFilters = false)]
    public class SetMaintenanceModeActivity : SpectrumActivityBase
    {
        [ActivityInput("Maintenance Mode State")]
        public MaintenanceModeState MaintenanceModeState { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddModelBrowser();
        }

        protected override void Execute(ExecuteContext context)
        {
            // If the request has no inputs, the model handle becomes an empty string.
            var command = new SetMaintenanceModeCommand
            {
                ModelHandle = context.GetStringValue("Model Handle"),
                MaintenanceModeState = MaintenanceModeState
            };

            context.Execute(command);
        }
    }
}
