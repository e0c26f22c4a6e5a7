/*
 * Updates an alarm identified by its id. The optional status, acknowledgement and trouble ticket
 * values are not separate properties: they travel to the handler inside the whole runtime input
 * collection.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [Activity("Update Alarm", ShowFilters = false)]
    public class UpdateAlarmActivity : SpectrumActivityBase
    {
        [ActivityInput("Alarm Id"), ActivityOutput("Alarm Id", "Id of the alarm that was updated")]
        public string AlarmId { get; set; }

        protected override void Design(DesignContext context)
        {
            // These inputs exist only as named design-time inputs. The handler reads them from
            // Inputs by these names, so renaming one here breaks that lookup.
            context.AddInput("Status").NotRequired();
            context.AddInput("Acknowledged").WithBooleanBrowser().NotRequired();
            context.AddInput("Trouble Ticket Id").NotRequired();

            context.AddTroubleShooterBrowser();
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new UpdateAlarmCommand
            {
                AlarmId = AlarmId,
                Inputs = context.Inputs
            };

            context.Execute(command);
        }
    }
}
