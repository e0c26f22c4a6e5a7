/*
 * Lists transport rules by running Get-TransportRule, optionally narrowed by identity, DLP policy,
 * state and result size, and publishes selected properties of each rule. DoDesign declares the
 * inputs and outputs, and the binding lists tie those names to cmdlet parameters and rule
 * properties. DoExecute builds the request through BuildRequest, which applies a filter from the
 * activity filters and defaults ResultSize to Unlimited, then runs it through the PS gateway. A
 * gateway error whose message says an object couldn't be found is treated as an empty result and
 * publishes only Count as 0; any other error propagates.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Evmeto.Common.PowerShellFramework.Activities;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange.Display;
using Microsoft.SystemCenter.Orchestrator.Integration;
using OutputBindings = System.Collections.Generic.IEnumerable<Evmeto.Common.PowerShellFramework.Bind.OutputBinding>;
using InputBindings = System.Collections.Generic.IEnumerable<Evmeto.Common.PowerShellFramework.Bind.InputBinding>;
using PsRequestBuilder = Evmeto.Common.PowerShellFramework.PsGateway.PsRequestBuilder;
using Relation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    /// <summary>
    /// Returns a list of transport rules
    /// </summary>
    [CommandGuid("227B52B6-2B67-4C20-BA2F-03ABBA79D2F8")]
    public class GetTransportRuleCmd : ActivityCommandPs
    {
        #region Design-time

        protected override void DoDesign(IDesignContext ctx)
        {
            // Inputs
            ctx.DesignInput("Transport Rule Identity").AsString().NotRequired();
            ctx.DesignInput("DLP Policy").AsString().NotRequired();
            ctx.DesignInput("Max Result Count").AsString().NotRequired();
            // State is offered from StateOptions.List with Enabled as its default value. The same
            // list backs the State output's browser, so input choices and output filter choices
            // come from one source.
            ctx.DesignInput("State")
                .AsString()
                .WithListBrowser(StateOptions.List)
                .WithDefaultValue("Enabled")
                .NotRequired()
            ;

            // Outputs
            ctx.DesignOutput("Activation Date").AsDateTime().WithDateTimeFilter().WithDateTimeBrowser();
            ctx.DesignOutput("Actions").AsString();
            ctx.DesignOutput("Audit Severity").AsString().WithStringFilter().WithListBrowser(AuditSeverityOptions.List);
            ctx.DesignOutput("Comments").AsString().WithStringFilter();
            ctx.DesignOutput("Conditions").AsString();
            // Count has no binding. It is published either by PsObjectPublisher through
            // ItemCountPublishName or, after a not-found error, as 0 by SingleValuePublisher.
            ctx.DesignOutput("Count").AsNumber();
            ctx.DesignOutput("Deactivation Date").AsDateTime().WithDateTimeFilter().WithDateTimeBrowser();
            // Description's filter allows only the relations combined here with bitwise OR, in
            // place of the standard string filter used by the other text outputs.
            ctx.DesignOutput("Description").AsString().WithFilter(Relation.Like | Relation.Greater | Relation.GreaterOrEquals | Relation.Less | Relation.LessOrEquals);
            ctx.DesignOutput("Disclaimer Fallback Action").AsString().WithStringFilter().WithListBrowser(DisclaimerFallbackActionOptions.List);
            ctx.DesignOutput("Disclaimer Location In Message").AsString().WithStringFilter().WithListBrowser(DisclaimerLocationOptions.List);
            ctx.DesignOutput("Disclaimer Text (HTML)").AsString().WithStringFilter();
            ctx.DesignOutput("Distinguished Name").AsString().WithStringFilter();
            ctx.DesignOutput("DLP Policy").AsString().WithStringFilter();
            ctx.DesignOutput("DLP Policy ID").AsString().WithStringFilter();
            ctx.DesignOutput("Exceptions").AsString();
            ctx.DesignOutput("Exchange Version").AsString().WithStringFilter();
            ctx.DesignOutput("GUID").AsString().WithStringFilter();
            // Transport Rule Identity names both an input and an output; the output carries each
            // returned rule's Identity property.
            ctx.DesignOutput("Transport Rule Identity").AsString().WithStringFilter();
            ctx.DesignOutput("Immutable ID").AsString().WithStringFilter();
            ctx.DesignOutput("Is Valid").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("Manually Modified").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("Match Sender Address In Message").AsString().WithStringFilter().WithListBrowser(SenderAddressLocationOptions.List);
            ctx.DesignOutput("Name").AsString().WithStringFilter();
            ctx.DesignOutput("Organization ID").AsString().WithStringFilter();
            // Priority is the only numeric output besides Count, and it pairs with IntegerProperty
            // in OutputBindings.
            ctx.DesignOutput("Priority").AsNumber().WithNumericFilter();
            ctx.DesignOutput("Rule Error Action").AsString().WithStringFilter().WithListBrowser(RuleErrorActionOptions.List);
            ctx.DesignOutput("Rule Mode").AsString().WithStringFilter().WithListBrowser(RuleModeOptions.List);
            ctx.DesignOutput("Rule Subtype").AsString().WithStringFilter();
            ctx.DesignOutput("Rule Version").AsString().WithStringFilter();
            ctx.DesignOutput("State").AsString().WithStringFilter().WithListBrowser(StateOptions.List);
            ctx.DesignOutput("Stop Processing More Rules").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("Use Legacy Regex").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("When Changed").AsDateTime().WithDateTimeFilter().WithDateTimeBrowser();
        }

        /// <summary>
        /// Gets the expected input bindings
        /// </summary>
        public static InputBindings InputBindings
        {
            // Binds each optional input to a cmdlet parameter: Identity, DlpPolicy, ResultSize and
            // State.
            get
            {
                yield return BindInput.StringParameter("Identity").To("Transport Rule Identity");
                yield return BindInput.StringParameter("DlpPolicy").To("DLP Policy");
                yield return BindInput.StringParameter("ResultSize").To("Max Result Count");
                yield return BindInput.StringParameter("State").To("State");
            }
        }

        /// <summary>
        /// Gets the output bindings
        /// </summary>
        private static OutputBindings OutputBindings
        {
            // Several outputs are published under names that differ from their properties, for
            // example SetAuditSeverity as Audit Severity, ExpiryDate as Deactivation Date and Mode
            // as Rule Mode. The filter built in BuildRequest uses the same list.
            get
            {
                yield return BindOutput.DateTimeProperty("ActivationDate").To("Activation Date");
                yield return BindOutput.StringListProperty("Actions").To("Actions");
                yield return BindOutput.StringProperty("SetAuditSeverity").To("Audit Severity");
                yield return BindOutput.StringProperty("Comments").To("Comments");
                yield return BindOutput.StringListProperty("Conditions").To("Conditions");
                yield return BindOutput.DateTimeProperty("ExpiryDate").To("Deactivation Date");
                yield return BindOutput.StringProperty("Description").To("Description");
                yield return BindOutput.StringProperty("ApplyHtmlDisclaimerFallbackAction").To("Disclaimer Fallback Action");
                yield return BindOutput.StringProperty("ApplyHtmlDisclaimerLocation").To("Disclaimer Location In Message");
                yield return BindOutput.StringProperty("ApplyHtmlDisclaimerText").To("Disclaimer Text (HTML)");
                yield return BindOutput.StringProperty("DistinguishedName").To("Distinguished Name");
                yield return BindOutput.StringProperty("DlpPolicy").To("DLP Policy");
                yield return BindOutput.StringProperty("DlpPolicyId").To("DLP Policy ID");
                yield return BindOutput.StringListProperty("Exceptions").To("Exceptions");
                yield return BindOutput.StringProperty("ExchangeVersion").To("Exchange Version");
                yield return BindOutput.StringProperty("Guid").To("GUID");
                yield return BindOutput.StringProperty("Identity").To("Transport Rule Identity");
                yield return BindOutput.StringProperty("ImmutableId").To("Immutable ID");
                yield return BindOutput.BoolProperty("IsValid").To("Is Valid");
                yield return BindOutput.BoolProperty("ManuallyModified").To("Manually Modified");
                yield return BindOutput.StringProperty("SenderAddressLocation").To("Match Sender Address In Message");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("OrganizationId").To("Organization ID");
                yield return BindOutput.IntegerProperty("Priority").To("Priority");
                yield return BindOutput.StringProperty("RuleErrorAction").To("Rule Error Action");
                yield return BindOutput.StringProperty("Mode").To("Rule Mode");
                yield return BindOutput.StringProperty("RuleSubType").To("Rule Subtype");
                yield return BindOutput.StringProperty("RuleVersion").To("Rule Version");
                yield return BindOutput.StringProperty("State").To("State");
                yield return BindOutput.BoolProperty("StopRuleProcessing").To("Stop Processing More Rules");
                yield return BindOutput.BoolProperty("UseLegacyRegex").To("Use Legacy Regex");
                yield return BindOutput.DateTimeProperty("WhenChanged").To("When Changed");
            }
        }

        #endregion

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);

            // Only the gateway call and the publisher construction sit inside the try block; a
            // failure while building the request is not caught here.
            try
            {
                var response = ((IExecuteContextPs)ctx).PsGateway.Execute(request);
                return new PsObjectPublisher(response, OutputBindings) { ItemCountPublishName = "Count" };
            }
            catch (PsGatewayException ex)
            {
                // If no objects are returned, some functions throw an exception; ignore this and publish null
                var rgx = new Regex("object .* couldn't be found");
                // The pattern is unanchored, and '.' does not match a newline by default. It
                // therefore matches when 'object' and 'couldn't be found' appear in that order on
                // one line of the message, for example "object 'Rule1' couldn't be found".
                if (!rgx.IsMatch(ex.Message))
                {
                    // A bare throw rethrows the same exception with its original stack trace.
                    throw;
                }
            }

            // Reached only after a matching not-found error; it publishes Count as 0 and no other
            // outputs.
            return new SingleValuePublisher("Count", 0);
        }

        /// <summary>
        /// Binds the inputs, builds the request and attaches the filter. It then adds ResultSize
        /// Unlimited when Max Result Count is absent, so an empty input never limits how many rules
        /// are returned.
        /// </summary>
        private static PsRequest BuildRequest(IInputContext ctx)
        {
            var filter = Common.PowerShellFramework.Context.FilterBuilder.Instance(OutputBindings)
                .Build(ctx.ActivityFilters);
            var request = new PsRequestBuilder("Get-TransportRule")
                .BindInputs(InputBindings, ctx)
                .Build()
                .WithFilter(filter);

            // For some reason ResultSize is required; if not specified, use maximum
            if (ctx.ContainsInput("Max Result Count") == false)
            {
                // Example: with no Max Result Count the cmdlet gets ResultSize Unlimited; with 10
                // it gets ResultSize 10 from the binding and this line is skipped.
                request.AddParameter("ResultSize", "Unlimited");
            }

            return request;
        }

        #region Validation

        protected override void Validate(IExecuteContext ctx)
        {
        }

        #endregion
    }
}
