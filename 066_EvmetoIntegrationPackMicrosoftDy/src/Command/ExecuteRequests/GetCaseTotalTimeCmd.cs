/*
 * Reads a case id, asks the request service for that incident's total time, and publishes it under
 * "Total Time (minutes)". That output is declared as a number in design, and the same string is
 * used in both places, so changing one means changing the other.
 */
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command.ExecuteRequests
{
    public class GetCaseTotalTimeCmd : MicrosoftDynamicsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Case").AsString();

            ctx.DesignOutput("Total Time (minutes)").AsNumber();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            string caseId = ctx["Case"].AsString();

            var time = ctx.RequestService.CalculateTotalIncidentTime(caseId);

            return new NameValuePublisher("Total Time (minutes)", time);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Required inputs
            ValidateRequiredInput("Case", ctx);
        }
    }
}
