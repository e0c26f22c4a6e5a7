/*
 * Looks up one alarm by id. The Alarm Id input is copied into a GetAlarmByIdCommand and executed
 * through the context. Design calls the same AddOutputForGetAlarm as GetAlarmActivity, so both
 * activities publish the same outputs.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [Activity("Get Alarm By Id", ShowFilters = false)]
    public class GetAlarmByIdActivity : SpectrumActivityBase
    {
        [ActivityInput("Alarm Id")]
        public string AlarmId { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddOutputForGetAlarm();
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new GetAlarmByIdCommand
            {
                Id = AlarmId
            };

            context.Execute(command);
        }
    }
}
