/*
 * Updates the settings of an Exchange distribution group by running Set-DistributionGroup with
 * whichever optional inputs the designer supplies, then publishes the group's identity. DoDesign
 * declares one required identity input plus many optional ones, InputBindings maps each of them to
 * a cmdlet parameter, and BuildRequest combines those bindings with a fixed Confirm value.
 * DoExecute runs the update first and only then works out the identity to publish: when a new Name
 * was supplied, it reads the group back with Get-DistributionGroup, so the two gateway calls must
 * run in that order.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange.Display;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class UpdateDistributionGroupCmd : ActivityCommandPs
    {
        /// <summary>
        /// Only the identity input is required; every other input is marked NotRequired, so a run
        /// can change just one or two settings.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Distribution Group Identity").AsString();
            ctx.DesignOutput("Distribution Group Identity").AsString();

            // These sender inputs are declared as single strings at design time, while
            // InputBindings passes them as string-list parameters.
            ctx.DesignInput("Accept Messages Only From").AsString().NotRequired();
            ctx.DesignInput("Accept Messages Only From DG Members").AsString().NotRequired();
            ctx.DesignInput("Accept Messages Only From Senders/Members").AsString().NotRequired();
            ctx.DesignInput("Alias").AsString().NotRequired();
            ctx.DesignInput("Bypass Moderation From Senders/Members").AsString().NotRequired();
            // Each boolean input has its own default for the bool browser: Report To Originator
            // and Require Sender Authentication default to false, and all the other boolean inputs
            // default to true.
            ctx.DesignInput("Bypass Nested Moderation").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Bypass Security Group Manager Check").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            // The fifteen numbered custom attributes are single strings, while the five extension
            // attributes below are bound as string lists.
            ctx.DesignInput("Custom Attribute 1").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 2").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 3").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 4").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 5").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 6").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 7").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 8").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 9").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 10").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 11").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 12").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 13").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 14").AsString().NotRequired();
            ctx.DesignInput("Custom Attribute 15").AsString().NotRequired();
            ctx.DesignInput("Display Name").AsString().NotRequired();
            ctx.DesignInput("Email Addresses").AsString().NotRequired();
            ctx.DesignInput("Extension Custom Attribute 1").AsString().NotRequired();
            ctx.DesignInput("Extension Custom Attribute 2").AsString().NotRequired();
            ctx.DesignInput("Extension Custom Attribute 3").AsString().NotRequired();
            ctx.DesignInput("Extension Custom Attribute 4").AsString().NotRequired();
            ctx.DesignInput("Extension Custom Attribute 5").AsString().NotRequired();
            ctx.DesignInput("Grant Send On Behalf To").AsString().NotRequired();
            ctx.DesignInput("Hidden From Address Lists").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Ignore Naming Policy").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Mail Tip").AsString().NotRequired();
            ctx.DesignInput("Managed By").AsString().NotRequired();
            // List-browser inputs draw their choices from option lists in the statically imported
            // Display strings class.
            ctx.DesignInput("Member Depart Restriction").AsString().WithListBrowser(MemberDepartRestrictionOptions.List).WithDefaultValue("Closed").NotRequired();
            ctx.DesignInput("Member Join Restriction").AsString().WithListBrowser(MemberJoinRestrictionOptions.List).WithDefaultValue("Open").NotRequired();
            ctx.DesignInput("Moderated By").AsString().NotRequired();
            ctx.DesignInput("Moderation Enabled").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            // Supplying Name also changes how DoExecute finds the identity it publishes; see
            // GetIdentity.
            ctx.DesignInput("Name").AsString().NotRequired();
            ctx.DesignInput("Primary SMTP Address").AsString().NotRequired();
            ctx.DesignInput("Reject Messages From").AsString().NotRequired();
            ctx.DesignInput("Reject Messages From DG Members").AsString().NotRequired();
            ctx.DesignInput("Reject Messages From Senders/Members").AsString().NotRequired();
            ctx.DesignInput("Report To Manager").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Report To Originator").AsBool().WithBoolBrowser().WithDefaultValue(false).NotRequired();
            ctx.DesignInput("Require Sender Authentication").AsBool().WithBoolBrowser().WithDefaultValue(false).NotRequired();
            ctx.DesignInput("Room List").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Send Moderation Notifications").AsString().WithListBrowser(SendModerationNotificationsOptions.List).WithDefaultValue("Never").NotRequired();
            ctx.DesignInput("Send Out-of-Office Message To Originator").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Simple Display Name").AsString().NotRequired();
            ctx.DesignInput("Windows Email Address").AsString().NotRequired();
        }
        
        /// <summary>
        /// Pairs each Set-DistributionGroup parameter with the designer input that feeds it. The
        /// binding kind chosen here (string, string list, bool or switch) sets how the input value
        /// is passed to the cmdlet.
        /// </summary>
        public static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                // Identity names the group to change and is the only input Validate insists on.
                yield return BindInput.StringParameter("Identity").To("Distribution Group Identity");

                // Recipient-style inputs such as senders, managers and moderators use
                // StringListParameter, so each of them can carry several recipients.
                yield return BindInput.StringListParameter("AcceptMessagesOnlyFrom").To("Accept Messages Only From");
                yield return BindInput.StringListParameter("AcceptMessagesOnlyFromDLMembers").To("Accept Messages Only From DG Members");
                yield return BindInput.StringListParameter("AcceptMessagesOnlyFromSendersOrMembers").To("Accept Messages Only From Senders/Members");
                yield return BindInput.StringParameter("Alias").To("Alias");
                yield return BindInput.StringListParameter("BypassModerationFromSendersOrMembers").To("Bypass Moderation From Senders/Members");
                yield return BindInput.BoolParameter("BypassNestedModerationEnabled").To("Bypass Nested Moderation");
                // Bound with SwitchParameter, the only switch in this list, while the boolean
                // inputs around it use BoolParameter.
                yield return BindInput.SwitchParameter("BypassSecurityGroupManagerCheck").To("Bypass Security Group Manager Check");
                yield return BindInput.StringParameter("CustomAttribute1").To("Custom Attribute 1");
                yield return BindInput.StringParameter("CustomAttribute2").To("Custom Attribute 2");
                yield return BindInput.StringParameter("CustomAttribute3").To("Custom Attribute 3");
                yield return BindInput.StringParameter("CustomAttribute4").To("Custom Attribute 4");
                yield return BindInput.StringParameter("CustomAttribute5").To("Custom Attribute 5");
                yield return BindInput.StringParameter("CustomAttribute6").To("Custom Attribute 6");
                yield return BindInput.StringParameter("CustomAttribute7").To("Custom Attribute 7");
                yield return BindInput.StringParameter("CustomAttribute8").To("Custom Attribute 8");
                yield return BindInput.StringParameter("CustomAttribute9").To("Custom Attribute 9");
                yield return BindInput.StringParameter("CustomAttribute10").To("Custom Attribute 10");
                yield return BindInput.StringParameter("CustomAttribute11").To("Custom Attribute 11");
                yield return BindInput.StringParameter("CustomAttribute12").To("Custom Attribute 12");
                yield return BindInput.StringParameter("CustomAttribute13").To("Custom Attribute 13");
                yield return BindInput.StringParameter("CustomAttribute14").To("Custom Attribute 14");
                yield return BindInput.StringParameter("CustomAttribute15").To("Custom Attribute 15");
                yield return BindInput.StringParameter("DisplayName").To("Display Name");
                yield return BindInput.StringListParameter("EmailAddresses").To("Email Addresses");
                yield return BindInput.StringListParameter("ExtensionCustomAttribute1").To("Extension Custom Attribute 1");
                yield return BindInput.StringListParameter("ExtensionCustomAttribute2").To("Extension Custom Attribute 2");
                yield return BindInput.StringListParameter("ExtensionCustomAttribute3").To("Extension Custom Attribute 3");
                yield return BindInput.StringListParameter("ExtensionCustomAttribute4").To("Extension Custom Attribute 4");
                yield return BindInput.StringListParameter("ExtensionCustomAttribute5").To("Extension Custom Attribute 5");
                yield return BindInput.StringListParameter("GrantSendOnBehalfTo").To("Grant Send On Behalf To");
                // Inputs named without the Enabled suffix, such as Hidden From Address Lists,
                // still bind to the Enabled-suffixed parameter names.
                yield return BindInput.BoolParameter("HiddenFromAddressListsEnabled").To("Hidden From Address Lists");
                yield return BindInput.BoolParameter("IgnoreNamingPolicy").To("Ignore Naming Policy");
                yield return BindInput.StringParameter("MailTip").To("Mail Tip");
                yield return BindInput.StringListParameter("ManagedBy").To("Managed By");
                yield return BindInput.StringParameter("MemberDepartRestriction").To("Member Depart Restriction");
                yield return BindInput.StringParameter("MemberJoinRestriction").To("Member Join Restriction");
                yield return BindInput.StringListParameter("ModeratedBy").To("Moderated By");
                yield return BindInput.BoolParameter("ModerationEnabled").To("Moderation Enabled");
                yield return BindInput.StringParameter("Name").To("Name");
                yield return BindInput.StringParameter("PrimarySmtpAddress").To("Primary SMTP Address");
                yield return BindInput.StringListParameter("RejectMessagesFrom").To("Reject Messages From");
                yield return BindInput.StringListParameter("RejectMessagesFromDLMembers").To("Reject Messages From DG Members");
                yield return BindInput.StringListParameter("RejectMessagesFromSendersOrMembers").To("Reject Messages From Senders/Members");
                yield return BindInput.BoolParameter("ReportToManagerEnabled").To("Report To Manager");
                yield return BindInput.BoolParameter("ReportToOriginatorEnabled").To("Report To Originator");
                yield return BindInput.BoolParameter("RequireSenderAuthenticationEnabled").To("Require Sender Authentication");
                yield return BindInput.BoolParameter("RoomList").To("Room List");
                yield return BindInput.StringParameter("SendModerationNotifications").To("Send Moderation Notifications");
                yield return BindInput.BoolParameter("SendOofMessageToOriginatorEnabled").To("Send Out-of-Office Message To Originator");
                yield return BindInput.StringParameter("SimpleDisplayName").To("Simple Display Name");
                yield return BindInput.StringParameter("WindowsEmailAddress").To("Windows Email Address");
            }
        }

        /// <summary>
        /// Maps the Identity property of a returned PowerShell object to the Distribution Group
        /// Identity output name.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("Identity").To("Distribution Group Identity");
            }
        }

        /// <summary>
        /// The update runs before the identity is resolved, because with a new Name the lookup in
        /// GetIdentity must find the group under that name.
        /// </summary>
        protected override Common.PowerShellFramework.Context.IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);

            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            var identity = GetIdentity(ctx);

            // The published value is the resolved identity, which is not always the input
            // identity.
            return new SingleValuePublisher("Distribution Group Identity", identity);
        }

        /// <summary>
        /// Returns the input identity unchanged when no Name was given. When Name was given, it
        /// asks Exchange for the group by that name and returns its Identity property. For example,
        /// renaming a group to Sales publishes the identity Exchange reports for Sales rather than
        /// the identity that was passed in.
        /// </summary>
        private static string GetIdentity(IExecuteContext ctx)
        {
            var identity = ctx["Distribution Group Identity"].AsString();

            if (!ctx.ContainsInput("Name"))
            {
                return identity;
            }

            // Name is passed to GetDistributionGroup as the identity to look up, so this relies on
            // the set having already applied the new name.
            identity = GetDistributionGroup(ctx["Name"].AsString(), ctx).GetValue<string>("Identity");
            return identity;
        }

        /// <summary>
        /// Runs Get-DistributionGroup for one identity and returns the first object in the result.
        /// First throws when the result is empty, so a name that matches nothing ends the run with
        /// an exception.
        /// </summary>
        private static IPsObject GetDistributionGroup(string identity, IExecuteContext ctx)
        {
            var request = PsRequest.Create("Get-DistributionGroup").WithParameter("Identity", identity);

            return ((IExecuteContextPs)ctx).PsGateway.Execute(request).PsObjects.First();
        }

        private static PsRequest BuildRequest(Evmeto.Common.PowerShellFramework.Context.IInputContext ctx)
        {
            // Confirm is fixed to false so the cmdlet runs without an interactive confirmation
            // prompt, and the bound inputs are added to that starting request.
            return new PsRequestBuilder(PsRequest.Create("Set-DistributionGroup")
                .WithParameter("Confirm", false)).BindInputs(InputBindings, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Only the identity is required; every other input may be absent.
            ValidateRequiredInput("Distribution Group Identity", ctx);
        }
    }
}
