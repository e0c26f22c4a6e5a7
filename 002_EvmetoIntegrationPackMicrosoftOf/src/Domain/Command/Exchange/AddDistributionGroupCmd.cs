/*
 * Creates a distribution group by running the New-DistributionGroup cmdlet through the PowerShell
 * gateway. DoDesign declares the form's inputs and outputs, and InputBindings pairs each cmdlet
 * parameter with one of those input labels. BuildRequest starts a request with Confirm set to
 * false, and the builder then binds the inputs onto it. DoExecute sends that request and hands the
 * returned objects to a PsObjectPublisher, which uses OutputBindings to publish their Identity and
 * Name properties. Validate checks only Name.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange.Display;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class AddDistributionGroupCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // Name is the only input here declared without NotRequired, and Validate checks it
            // again at run time.
            ctx.DesignInput("Name").AsString();

            ctx.DesignInput("Alias").AsString().NotRequired();
            // Every boolean here except Room List defaults to true, so these switches are on unless
            // the user clears them.
            ctx.DesignInput("Bypass Nested Moderation").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Copy Owner To Member").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Display Name").AsString().NotRequired();
            ctx.DesignInput("Ignore Naming Policy").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Managed By").AsString().NotRequired();
            // The default strings on list inputs are passed on as they are, because both
            // restrictions, the notification setting and Type are bound below as plain string
            // parameters.
            ctx.DesignInput("Member Depart Restriction").AsString().WithListBrowser(MemberDepartRestrictionOptions.List).WithDefaultValue("Closed").NotRequired();
            ctx.DesignInput("Member Join Restriction").AsString().WithListBrowser(MemberJoinRestrictionOptions.List).WithDefaultValue("Open").NotRequired();
            // This is entered as one string but bound below as the string-list parameter Members,
            // so the label and the cmdlet parameter differ in both name and shape. Managed By and
            // Moderated By are bound the same way.
            ctx.DesignInput("Member Identities").AsString().NotRequired();
            ctx.DesignInput("Moderated By").AsString().NotRequired();
            ctx.DesignInput("Moderation Enabled").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Organizational Unit").AsString().NotRequired();
            ctx.DesignInput("Primary SMTP Address").AsString().NotRequired();
            ctx.DesignInput("Room List").AsBool().WithBoolBrowser().WithDefaultValue(false).NotRequired();
            ctx.DesignInput("Send Moderation Notifications").AsString().WithListBrowser(SendModerationNotificationsOptions.List).WithDefaultValue("Internal").NotRequired();
            ctx.DesignInput("Type").AsString().WithListBrowser(DistributionGroupTypeOptions.List).WithDefaultValue("Security").NotRequired();

            // This output is filled from the Identity property of the cmdlet's result objects, not
            // from any input.
            ctx.DesignOutput("Distribution Group Identity").AsString();
            ctx.DesignOutput("Name").AsString();
        }

        /// <summary>
        /// Each To label repeats an input name from DoDesign, and these exact strings keep the two
        /// lists in step. An input renamed in DoDesign must be renamed here too.
        /// </summary>
        public static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Name").To("Name");
                yield return BindInput.StringParameter("Alias").To("Alias");
                // The cmdlet parameter is BypassNestedModerationEnabled, although the form label
                // drops the last word.
                yield return BindInput.BoolParameter("BypassNestedModerationEnabled").To("Bypass Nested Moderation");
                yield return BindInput.BoolParameter("CopyOwnerToMember").To("Copy Owner To Member");
                yield return BindInput.StringParameter("DisplayName").To("Display Name");
                yield return BindInput.BoolParameter("IgnoreNamingPolicy").To("Ignore Naming Policy");
                yield return BindInput.StringListParameter("ManagedBy").To("Managed By");
                yield return BindInput.StringParameter("MemberDepartRestriction").To("Member Depart Restriction");
                yield return BindInput.StringParameter("MemberJoinRestriction").To("Member Join Restriction");
                yield return BindInput.StringListParameter("Members").To("Member Identities");
                yield return BindInput.StringListParameter("ModeratedBy").To("Moderated By");
                yield return BindInput.BoolParameter("ModerationEnabled").To("Moderation Enabled");
                yield return BindInput.StringParameter("OrganizationalUnit").To("Organizational Unit");
                yield return BindInput.StringParameter("PrimarySmtpAddress").To("Primary SMTP Address");
                yield return BindInput.BoolParameter("RoomList").To("Room List");
                yield return BindInput.StringParameter("SendModerationNotifications").To("Send Moderation Notifications");
                yield return BindInput.StringParameter("Type").To("Type");
            }
        }

        /// <summary>
        /// Unlike InputBindings this is private; it reads the Identity and Name properties from the
        /// objects the cmdlet returns.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("Identity").To("Distribution Group Identity");
                yield return BindOutput.StringProperty("Name").To("Name");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);
            // The cast requires the execute context to implement IExecuteContextPs; otherwise it
            // throws InvalidCastException before any request is sent.
            return new PsObjectPublisher(((IExecuteContextPs)ctx).PsGateway.Execute(request), OutputBindings);
        }

        private static PsRequest BuildRequest(IInputContext ctx)
        {
            // Confirm is set to false up front so the cmdlet is not held on a confirmation prompt.
            // BindInputs then adds the bound inputs, and its result is cast back to PsRequest.
            return (PsRequest)new PsRequestBuilder(PsRequest.Create("New-DistributionGroup").WithParameter("Confirm", false))
                .BindInputs(InputBindings, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Only Name is checked, since every other input is declared NotRequired.
            ValidateRequiredInput("Name", ctx);
        }
    }
}
