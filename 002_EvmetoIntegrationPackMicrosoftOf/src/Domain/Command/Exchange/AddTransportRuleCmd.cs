/*
 * Creates a transport rule by running New-TransportRule through the PowerShell gateway. The form
 * changes with the chosen Action: DoDesign adds the three disclaimer inputs only for the
 * disclaimer action, and Validate requires them only in that case. BuildRequest adds the optional
 * activation and deactivation dates by hand after converting them to local time, then binds the
 * remaining inputs through InputBindings. DoExecute publishes the Identity and Name of the created
 * rule through OutputBindings.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange.Display;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class AddTransportRuleCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Name").AsString();

            ctx.DesignInput("Action").AsString()
                .WithListBrowser(ActionOptions.List).WithDefaultValue("Apply Disclaimer to Message").WithRedesign();

            // Before Action has any value, the same default string is used, so a new form opens
            // with the disclaimer inputs. Once the user picks any other entry of ActionOptions,
            // these three inputs are not designed at all.
            if ((ctx.ContainsInput("Action") ? ctx["Action"].AsString() : "Apply Disclaimer to Message") == "Apply Disclaimer to Message")
            {
                ctx.DesignInput("Disclaimer Text (HTML)").AsString();
                ctx.DesignInput("Disclaimer Location In Message").AsString().WithListBrowser(DisclaimerLocationOptions.List).WithDefaultValue("Append");
                ctx.DesignInput("Disclaimer Fallback Action").AsString().WithListBrowser(DisclaimerFallbackActionOptions.List).WithDefaultValue("Wrap");
            }

            // This is entered as a string with a date-time picker, but BuildRequest reads it back
            // with AsDateTime rather than through InputBindings.
            ctx.DesignInput("Activation Date (UTC)").AsString().WithDateTimeBrowser().NotRequired();
            ctx.DesignInput("Audit Severity").AsString().WithListBrowser(AuditSeverityOptions.List).WithDefaultValue("DoNotAudit").NotRequired();
            ctx.DesignInput("Comments").AsString().NotRequired();
            ctx.DesignInput("Deactivation Date (UTC)").AsString().WithDateTimeBrowser().NotRequired();
            ctx.DesignInput("Match Sender Address In Message").AsString().WithListBrowser(SenderAddressLocationOptions.List).WithDefaultValue("Header").NotRequired();
            // Declared as Int32 to match the IntegerParameter binding below.
            ctx.DesignInput("Priority").AsInt32().NotRequired();
            ctx.DesignInput("Rule Error Action").AsString().WithListBrowser(RuleErrorActionOptions.List).WithDefaultValue("Defer").NotRequired();
            ctx.DesignInput("Rule Mode").AsString().WithListBrowser(RuleModeOptions.List).WithDefaultValue("Enforce").NotRequired();
            ctx.DesignInput("Stop Processing More Rules").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();

            ctx.DesignOutput("Transport Rule Identity").AsString();
            ctx.DesignOutput("Name").AsString();
        }

        /// <summary>
        /// Action and the two dates have no binding here. Action only decides which inputs exist,
        /// and the dates are added in BuildRequest.
        /// </summary>
        public static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Name").To("Name");
                yield return BindInput.StringParameter("ApplyHtmlDisclaimerText").To("Disclaimer Text (HTML)");
                yield return BindInput.StringParameter("ApplyHtmlDisclaimerLocation").To("Disclaimer Location In Message");
                yield return BindInput.StringParameter("ApplyHtmlDisclaimerFallbackAction").To("Disclaimer Fallback Action");
                // The form label omits the Set prefix that the cmdlet parameter carries.
                yield return BindInput.StringParameter("SetAuditSeverity").To("Audit Severity");
                yield return BindInput.StringParameter("Comments").To("Comments");
                yield return BindInput.StringParameter("SenderAddressLocation").To("Match Sender Address In Message");
                yield return BindInput.IntegerParameter("Priority").To("Priority");
                yield return BindInput.StringParameter("RuleErrorAction").To("Rule Error Action");
                // Rule Mode maps to the cmdlet's Mode parameter.
                yield return BindInput.StringParameter("Mode").To("Rule Mode");
                yield return BindInput.BoolParameter("StopRuleProcessing").To("Stop Processing More Rules");
            }
        }

        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("Identity").To("Transport Rule Identity");
                yield return BindOutput.StringProperty("Name").To("Name");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);
            return new PsObjectPublisher(((IExecuteContextPs)ctx).PsGateway.Execute(request), OutputBindings);
        }

        private static PsRequest BuildRequest(IInputContext ctx)
        {
            var request = PsRequest.Create("New-TransportRule");

            // The check keeps an empty optional date from adding a parameter at all.
            if (ctx.ContainsInput("Activation Date (UTC)"))
            {
                // ToLocalTime treats a value of Utc or Unspecified kind as UTC and converts it to
                // the host's zone. For example, 12:00 entered on a host at UTC+2 is sent as 14:00
                // local. A value already of Local kind is left unchanged.
                var d = ctx["Activation Date (UTC)"].AsDateTime().ToLocalTime();
                request.AddParameter("ActivationDate", d);
            }

            if (ctx.ContainsInput("Deactivation Date (UTC)"))
            {
                var d = ctx["Deactivation Date (UTC)"].AsDateTime().ToLocalTime();
                // The deactivation date is sent as the cmdlet's ExpiryDate parameter.
                request.AddParameter("ExpiryDate", d);
            }

            // The date parameters are already on the request when the bound inputs are added.
            return (PsRequest)new PsRequestBuilder(request).BindInputs(InputBindings, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Name", ctx);
            ValidateRequiredInput("Action", ctx);
            // Action is read only after it has been checked as required. Any value other than the
            // disclaimer option needs no further inputs.
            if (ctx["Action"].AsString() == "Apply Disclaimer to Message")
            {
                ValidateRequiredInput("Disclaimer Text (HTML)", ctx);
                ValidateRequiredInput("Disclaimer Location In Message", ctx);
                ValidateRequiredInput("Disclaimer Fallback Action", ctx);
            }
        }
    }
}
