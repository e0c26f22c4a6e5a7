/*
 * Orchestrator activity that copies its Alarm Id and Acknowledged inputs into an
 * AcknowledgeAlarmCommand and hands it to the execution context to run. The same Alarm Id property
 * is also published as the activity's output.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [Activity("Acknowledge Alarm", ShowFilters = false)]
    public class AcknowledgeAlarmActivity: SpectrumActivityBase
    {
        [ActivityInput("Alarm Id")]
        [ActivityOutput("Alarm Id","Id of the alarm that was acknowledged or unacknowledged")]
        public string AlarmId { get; set; }

        /// <summary>
        /// The command carries this flag unchanged, so false asks for the alarm to be
        /// unacknowledged.
        /// </summary>
        [ActivityInput("Acknowledged")]
        public bool Acknowledged { get; set; }

        protected override void Execute(ExecuteContext context)
        {
            var command = new AcknowledgeAlarmCommand
            {
                AlarmId = AlarmId,
                Acknowledge = Acknowledged
            };

            context.Execute(command);
        }
    }
}
