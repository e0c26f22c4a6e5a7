/*
 * Removes an Exchange transport rule by running Remove-TransportRule with the identity supplied as
 * the single input, then echoes that same identity as the output. DoDesign declares the one input
 * and output, InputBindings maps the designer input to the cmdlet's Identity parameter, and
 * DoExecute builds the request, runs it through the PowerShell gateway and publishes the value.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.PsGateway;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class RemoveTransportRuleCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Transport Rule Identity").AsString();
            ctx.DesignOutput("Transport Rule Identity").AsString();
        }
        
        public static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return
                    BindInput.StringParameter("Identity")
                        .To("Transport Rule Identity");
            }
        }

        protected override Evmeto.Common.PowerShellFramework.Context.IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);

            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            return new SingleValuePublisher("Transport Rule Identity", ctx["Transport Rule Identity"].AsString());
        }

        private static PsRequest BuildRequest(Evmeto.Common.PowerShellFramework.Context.IInputContext ctx)
        {
            // Confirm is fixed to false so the cmdlet does not stop at an interactive confirmation
            // prompt; the bound inputs are then added to this starting request.
            return new PsRequestBuilder(PsRequest.Create("Remove-TransportRule").WithParameter("Confirm", false))
                .BindInputs(InputBindings, ctx);
        }
        
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Transport Rule Identity", ctx);
        }

    }
}
