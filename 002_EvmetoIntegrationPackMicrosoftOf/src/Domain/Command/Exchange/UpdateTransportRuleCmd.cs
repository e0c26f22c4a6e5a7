/*
 * Updates the settings of an Exchange transport rule with Set-TransportRule and publishes the
 * rule's identity afterwards. Most inputs go through InputBindings, but BuildRequest converts the
 * two date inputs and adds them by hand before the bindings are applied. As in the distribution
 * group update, DoExecute runs the set first and, when a new Name was supplied, reads the rule
 * back with Get-TransportRule to find the identity to publish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange.Display;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class UpdateTransportRuleCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Transport Rule Identity").AsString();
            ctx.DesignOutput("Transport Rule Identity").AsString();
            ctx.DesignInput("Name").AsString().NotRequired();
            // The date inputs are entered as UTC strings and are absent from InputBindings;
            // BuildRequest converts them instead.
            ctx.DesignInput("Activation Date (UTC)").AsString().WithDateTimeBrowser().NotRequired();
            ctx.DesignInput("Audit Severity").AsString().WithListBrowser(AuditSeverityOptions.List).WithDefaultValue("DoNotAudit").NotRequired();
            ctx.DesignInput("Comments").AsString().NotRequired();
            ctx.DesignInput("Deactivation Date (UTC)").AsString().WithDateTimeBrowser().NotRequired();
            ctx.DesignInput("Match Sender Address In Message").AsString().WithListBrowser(SenderAddressLocationOptions.List).WithDefaultValue("Header").NotRequired();
            // Priority is the only integer input and is bound with IntegerParameter.
            ctx.DesignInput("Priority").AsInt32().NotRequired();
            ctx.DesignInput("Rule Error Action").AsString().WithListBrowser(RuleErrorActionOptions.List).WithDefaultValue("Defer").NotRequired();
            ctx.DesignInput("Rule Mode").AsString().WithListBrowser(RuleModeOptions.List).WithDefaultValue("Enforce").NotRequired();
            ctx.DesignInput("Stop Processing More Rules").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
        }

        public static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Identity").To("Transport Rule Identity");
                yield return BindInput.StringParameter("Name").To("Name");
                // Several designer names differ from the parameter they feed. For example, Audit
                // Severity goes to SetAuditSeverity and Rule Mode goes to Mode.
                yield return BindInput.StringParameter("SetAuditSeverity").To("Audit Severity");
                yield return BindInput.StringParameter("Comments").To("Comments");
                yield return BindInput.StringParameter("SenderAddressLocation").To("Match Sender Address In Message");
                yield return BindInput.IntegerParameter("Priority").To("Priority");
                yield return BindInput.StringParameter("RuleErrorAction").To("Rule Error Action");
                yield return BindInput.StringParameter("Mode").To("Rule Mode");
                yield return BindInput.BoolParameter("StopRuleProcessing").To("Stop Processing More Rules");
            }
        }

        protected override Common.PowerShellFramework.Context.IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);

            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            var identity = GetIdentity(ctx);
            return new SingleValuePublisher("Transport Rule Identity", identity);
        }

        /// <summary>
        /// Keeps the input identity when no Name was given. Otherwise it looks the rule up by the
        /// new name, which only works because DoExecute has already applied that name.
        /// </summary>
        private static string GetIdentity(IExecuteContext ctx)
        {
            var identity = ctx["Transport Rule Identity"].AsString();

            if (!ctx.ContainsInput("Name"))
            {
                return identity;
            }

            identity = GetTransportRule(ctx["Name"].AsString(), ctx).GetValue<string>("Identity");
            return identity;
        }

        /// <summary>
        /// Returns the first object from Get-TransportRule; First throws when the result is empty.
        /// </summary>
        private static IPsObject GetTransportRule(string identity, IExecuteContext ctx)
        {
            var request = PsRequest.Create("Get-TransportRule").WithParameter("Identity", identity);

            return ((IExecuteContextPs)ctx).PsGateway.Execute(request).PsObjects.First();
        }

        private static PsRequest BuildRequest(Evmeto.Common.PowerShellFramework.Context.IInputContext ctx)
        {
            var request = PsRequest.Create("Set-TransportRule");

            if (ctx.ContainsInput("Activation Date (UTC)"))
            {
                // ToLocalTime converts to the host's local time zone. For a UTC value of 10:00 on
                // a host at UTC+2, the cmdlet receives 12:00.
                var activationDate = ctx["Activation Date (UTC)"].AsDateTime().ToLocalTime();
                request.AddParameter("ActivationDate", activationDate);
            }

            if (ctx.ContainsInput("Deactivation Date (UTC)"))
            {
                var deactivationDate = ctx["Deactivation Date (UTC)"].AsDateTime().ToLocalTime();
                // The deactivation input feeds the cmdlet's ExpiryDate parameter.
                request.AddParameter("ExpiryDate", deactivationDate);
            }

            // The hand-added date parameters stay on the request, and the bindings are added to
            // it.
            return new PsRequestBuilder(request).BindInputs(InputBindings, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Transport Rule Identity", ctx);
        }
    }
}
