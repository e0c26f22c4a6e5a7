/*
 * Orchestrator activity with filters enabled. Design adds the alarm filters and outputs, and
 * Execute passes the user's filter collection to the execution context inside a GetAlarmCommand.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [Activity("Get Alarm", ShowFilters = true)]
    public class GetAlarmActivity : SpectrumActivityBase
    {
        protected override void Design(DesignContext context)
        {
            context.AddFiltersForGetAlarm();
            context.AddOutputForGetAlarm();
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new GetAlarmCommand
            {
                Filters = context.Filters
            };

            context.Execute(command);
        }
    }
}
