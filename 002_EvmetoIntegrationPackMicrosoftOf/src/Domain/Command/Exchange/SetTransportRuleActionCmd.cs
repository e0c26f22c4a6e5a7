/*
 * Changes the action of an Exchange transport rule through Set-TransportRule, and the designer
 * inputs on offer depend on the chosen Action. DoDesign reads the current Action to decide which
 * extra inputs to declare, InputBindings maps those inputs to cmdlet parameters, and DoExecute
 * runs the request through the PowerShell gateway before echoing the rule identity as the output.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange.Display;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class SetTransportRuleActionCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Action").AsString().WithListBrowser(ActionOptions.List).WithDefaultValue("Apply Disclaimer to Message").WithRedesign();
            ctx.DesignInput("Transport Rule Identity").AsString();
            ctx.DesignOutput("Transport Rule Identity").AsString();

            // Before Action has a value, the default is assumed, so the disclaimer inputs are
            // declared on the first design pass.
            var action = ctx.ContainsInput("Action") ? ctx["Action"].AsString() : "Apply Disclaimer to Message";

            // Only this one action adds inputs; any other value leaves just Action and the rule
            // identity.
            if (action == "Apply Disclaimer to Message")
            {
                ctx.DesignInput("Disclaimer Text (HTML)").AsString().NotRequired();
                ctx.DesignInput("Disclaimer Location In Message").AsString().WithListBrowser(DisclaimerLocationOptions.List).WithDefaultValue("Append").NotRequired();
                ctx.DesignInput("Disclaimer Fallback Action").AsString().WithListBrowser(DisclaimerFallbackActionOptions.List).WithDefaultValue("Wrap").NotRequired();
            }
        }

        public static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                // Each binding pairs a Set-TransportRule parameter name with the designer input
                // name that supplies its value.
                yield return
                    BindInput.StringParameter("Identity")
                        .To("Transport Rule Identity");

                yield return BindInput.StringParameter("ApplyHtmlDisclaimerText").To("Disclaimer Text (HTML)");
                yield return BindInput.StringParameter("ApplyHtmlDisclaimerLocation").To("Disclaimer Location In Message");
                yield return BindInput.StringParameter("ApplyHtmlDisclaimerFallbackAction").To("Disclaimer Fallback Action");
            }
        }

        protected override Common.PowerShellFramework.Context.IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);

            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            return new SingleValuePublisher("Transport Rule Identity", ctx["Transport Rule Identity"].AsString());
        }

        private static PsRequest BuildRequest(IInputContext ctx)
        {
            // The request starts from the bare cmdlet name and gets all of its parameters from
            // InputBindings.
            return new PsRequestBuilder("Set-TransportRule")
                .BindInputs(InputBindings, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Transport Rule Identity", ctx);
            // Action is checked as well because it selects which inputs DoDesign offers.
            ValidateRequiredInput("Action", ctx);
        }
    }
}
