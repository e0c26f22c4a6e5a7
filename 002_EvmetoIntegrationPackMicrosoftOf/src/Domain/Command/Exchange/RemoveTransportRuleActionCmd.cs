/*
 * Removes an action from a transport rule by running Set-TransportRule on the given rule identity
 * and publishing that identity back. Only the identity is bound as a parameter; the Action input
 * decides which extra parameters BuildRequest adds.
 */
using System;
using Evmeto.Common.PowerShellFramework.Activities;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange.Display;
using PsRequestBuilder = Evmeto.Common.PowerShellFramework.PsGateway.PsRequestBuilder;
using InputBindings = System.Collections.Generic.IEnumerable<Evmeto.Common.PowerShellFramework.Bind.InputBinding>;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    [CommandGuid("1E2A0598-B650-40BC-9378-5647D1100260")]
    public class RemoveTransportRuleActionCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // Action is offered from ActionOptions.List and defaults to the disclaimer action, the
            // one value BuildRequest checks for.
            ctx.DesignInput("Action")
                .AsString()
                .WithListBrowser(ActionOptions.List)
                .WithDefaultValue("Apply Disclaimer to Message");
            ctx.DesignInput("Transport Rule Identity").AsString();

            ctx.DesignOutput("Transport Rule Identity").AsString();
        }

        public static InputBindings InputBindings
        {
            get
            {
                yield return Common.PowerShellFramework.Bind.BindInput.StringParameter("Identity").To("Transport Rule Identity");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);
            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            // The published identity is taken from the input, not from the cmdlet response.
            return new SingleValuePublisher("Transport Rule Identity", ctx["Transport Rule Identity"].AsString());
        }

        private static PsRequest BuildRequest(IInputContext ctx)
        {
            var request = new PsRequestBuilder("Set-TransportRule")
                .BindInputs(InputBindings, ctx)
                .Build();

            // The comparison is an exact, case-sensitive string match, so a value such as "apply
            // disclaimer to message" would not take this branch.
            if (ctx["Action"].AsString() == "Apply Disclaimer to Message")
            {
                // The parameter set for Set-TransportRule that removes the 'Apply disclaimer' action
                // is different to the parameter set that removes all other actions
                // We can't tell which action is being removed until runtime
                // ApplyHtmlDisclaimerText and Action share a parameter set, so unset text to remove the action
                request.AddNullParameter("ApplyHtmlDisclaimerText");
            }

            return request;
        }

        /// <summary>
        /// Both inputs must be present, because BuildRequest reads Action directly from the context
        /// rather than through a binding.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Transport Rule Identity", ctx);
            ValidateRequiredInput("Action", ctx);
        }
    }
}
