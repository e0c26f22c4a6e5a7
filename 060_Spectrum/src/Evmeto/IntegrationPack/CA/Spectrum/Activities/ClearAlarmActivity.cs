/*
 * Orchestrator activity that wraps its Alarm Id input in a ClearAlarmCommand and passes it to the
 * execution context to run. The input property also serves as the published Alarm Id output.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [Activity("Clear Alarm", ShowFilters = false)]
    public class ClearAlarmActivity : SpectrumActivityBase
    {
        [ActivityInput("Alarm Id")]
        [ActivityOutput("Alarm Id", "Id of the alarm that was cleared")]
        public string AlarmId { get; set; }

        protected override void Execute(ExecuteContext context)
        {
            var command = new ClearAlarmCommand
            {
                AlarmId = AlarmId
            };

            context.Execute(command);
        }
    }
}
