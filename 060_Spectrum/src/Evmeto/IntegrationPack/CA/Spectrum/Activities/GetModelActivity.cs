/*
 * Orchestrator activity that queries models of a chosen model type, with inputs hidden and filters
 * shown. Design offers only the model type browser. Once a Model Type ID is chosen, Redesign adds
 * filters and outputs for that type. Execute sends the filters and the chosen type to the context
 * as a GetModelCommand.
 */
using System;
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Microsoft.SystemCenter.Orchestrator.Integration;


namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [Activity("Get Model", ShowFilters = true, ShowInputs = false)]
    public class GetModelActivity : SpectrumActivityBase
    {
        protected override void Design(DesignContext context)
        {
            context.AddModelTypeBrowser();
        }

        protected override void Redesign(DesignContext context)
        {
            context.AddModelTypeBrowser();

            // Filters and outputs depend on the selected type, so only the browser is offered
            // until a type is picked.
            if (context.HasInputValue("Model Type ID"))
            {
                context.AddFiltersForGetModel(context.GetStringValue("Model Type ID"));
                context.AddOutputForGetModel(context.GetStringValue("Model Type ID"));
            }
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new GetModelCommand
            {
                Filters = context.Filters,
                ModelTypeFileName = context.GetStringValue("Model Type ID")
            };

            context.Execute(command);
        }
    }
}
