/*
 * Adds a note to one alert and publishes the new note's ID as "Alert Note ID". Both inputs are
 * required, and the base class checks them before DoExecute runs.
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class AddAlertNoteCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Alert ID").AsString();
            ctx.DesignInput("Note").AsString();
            ctx.DesignOutput("Alert Note ID").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var alertId = ctx.GetInputValue("Alert ID").AsString();
            var note = ctx.GetInputValue("Note").AsString();
            // The input values go to the service unchanged, and its return value becomes the
            // single output.
            var alertNoteId = ctx.Service.AddAlertNote(alertId, note);
            return new ValuePublisher("Alert Note ID", alertNoteId);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Alert ID", ctx);
            ValidateRequiredInput("Note", ctx);
        }
    }
}
