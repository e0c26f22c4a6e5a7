/*
 * Runs the Exchange PowerShell cmdlet Get-DistributionGroup as an Orchestrator activity and
 * publishes each returned group's properties as published data. DoDesign declares the activity's
 * optional inputs and its outputs, and the outputs carry the filter relations a user may pick. At
 * run time Validate rejects a name prefix combined with activity filters. DoExecute then builds a
 * PsRequest through BuildRequest, sends it through the context's PsGateway and wraps the results
 * in a PsObjectPublisher driven by OutputBindings. Inputs, outputs, bindings and the checks in the
 * nested filter builder are joined only by matching display-name strings, so renaming one side
 * means renaming every copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.Common.PowerShellFramework;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange.Display;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    /// <summary>
    /// Activity command whose design-time shape comes from DoDesign and whose run-time behaviour
    /// comes from Validate and DoExecute. It keeps no instance state; every helper is static and
    /// takes the context it needs as an argument.
    /// </summary>
    public class GetDistributionGroupCmd : ActivityCommandPs
    {
        /// <summary>
        /// A flags combination of six text relations, shared by the text outputs that allow pattern
        /// matching and by the "Email Addresses Member" filter field. Each relation in it must have
        /// a case in ExchangeFilterBuilder.GetOperator, or building a filter that uses it throws.
        /// </summary>
        private const Relation StringRelations = Filters.DoesNotContain | Filters.Equals | Filters.Exists |
                                                 Filters.Like | Filters.NotLike | Filters.NotEqualTo;


        /// <summary>
        /// Inputs are declared before outputs. Both sets come from the static helpers below.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            DesignInputs(ctx);
            DesignOutputs(ctx);
        }

        /// <summary>
        /// Every input is optional. "Sort By" has no entry in InputBindings; BuildRequest turns it
        /// into the SortBy parameter itself, so it never reaches the cmdlet under its display name.
        /// </summary>
        private static void DesignInputs(IDesignContext ctx)
        {
            ctx.DesignInput("Name Starts With").AsString().NotRequired();
            ctx.DesignInput("Distribution Group Identity").AsString().NotRequired();
            ctx.DesignInput("Managed By").AsString().NotRequired();
            ctx.DesignInput("Organizational Unit").AsString().NotRequired();
            // Taken as a string and bound as the ResultSize parameter. When it is absent,
            // BuildRequest supplies "Unlimited" in its place.
            ctx.DesignInput("Max Result Count").AsString().NotRequired();
            ctx.DesignInput("Sort By").AsString().NotRequired();
            // The three boolean inputs are bound as switch parameters in InputBindings.
            ctx.DesignInput("Include Accept Messages Only From With Display Names").AsBool().WithBoolBrowser().NotRequired();
            ctx.DesignInput("Include Grant Send On Behalf To With Display Names").AsBool().WithBoolBrowser().NotRequired();
            ctx.DesignInput("Include Moderated By With Display Names").AsBool().WithBoolBrowser().NotRequired();
        }

        /// <summary>
        /// Each output's filter relations decide which conditions a user can set on the activity.
        /// Those conditions arrive as ctx.ActivityFilters and are turned into the -Filter parameter
        /// in BuildRequest. Outputs without WithFilter can be published but not filtered on.
        /// </summary>
        private static void DesignOutputs(IDesignContext ctx)
        {
            // Not in OutputBindings; DoExecute fills it through ItemCountPublishName with the
            // number of returned groups.
            ctx.DesignOutput("Count").AsNumber();
            ctx.DesignOutput("Accept Messages Only From").AsString();
            ctx.DesignOutput("Accept Messages Only From With Display Names").AsString();
            ctx.DesignOutput("Accept Messages Only From DG Members").AsString();
            ctx.DesignOutput("Accept Messages Only From Senders/Members").AsString();
            ctx.DesignOutput("Address List Membership").AsString();
            ctx.DesignOutput("Alias").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Bypass Moderation From Senders/Members").AsString();
            ctx.DesignOutput("Bypass Nested Moderation").AsString();
            ctx.DesignOutput("Custom Attribute 1").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 2").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 3").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 4").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 5").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 6").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 7").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 8").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 9").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 10").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 11").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 12").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 13").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 14").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Custom Attribute 15").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Display Name").AsString().WithFilter(StringRelations);
            // Identity-like outputs such as this one allow only exact equality and inequality, so
            // they get no pattern relations.
            ctx.DesignOutput("Distinguished Name").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo);
            ctx.DesignOutput("Email Addresses").AsString();
            // Declared as a string output but bound with BoolProperty. The boolean filter and
            // browser let the user choose the value.
            ctx.DesignOutput("Email Address Policy Enabled").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("Exchange Version").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo );
            ctx.DesignOutput("Extension Custom Attribute 1").AsString();
            ctx.DesignOutput("Extension Custom Attribute 2").AsString();
            ctx.DesignOutput("Extension Custom Attribute 3").AsString();
            ctx.DesignOutput("Extension Custom Attribute 4").AsString();
            ctx.DesignOutput("Extension Custom Attribute 5").AsString();
            ctx.DesignOutput("Grant Send On Behalf To").AsString();
            ctx.DesignOutput("Grant Send On Behalf To With Display Names").AsString();
            ctx.DesignOutput("Group Type").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo);
            ctx.DesignOutput("GUID").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo);
            ctx.DesignOutput("Hidden From Address Lists").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("ID").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo );
            ctx.DesignOutput("Distribution Group Identity").AsString();
            ctx.DesignOutput("Is Valid").AsString();
            ctx.DesignOutput("Last Exchange Changed Time").AsDateTime();
            ctx.DesignOutput("Legacy Exchange DN").AsString();
            ctx.DesignOutput("Mail Tip").AsString();
            ctx.DesignOutput("Mail Tip Translations").AsString();
            ctx.DesignOutput("Managed By").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo);
            // The only outputs offered ordering relations. LessThan maps to -lt and OnOrBefore to
            // -le in GetOperator, and GetFilterValue sends the value as an int when it parses as
            // one.
            ctx.DesignOutput("Max Receive Size (Bytes)").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo | Filters.LessThan | Filters.OnOrBefore | Filters.GreaterThan | Filters.OnOrAfter);
            ctx.DesignOutput("Max Send Size (Bytes)").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo | Filters.LessThan | Filters.OnOrBefore | Filters.GreaterThan | Filters.OnOrAfter);
            ctx.DesignOutput("Member Depart Restriction").AsString();
            ctx.DesignOutput("Member Join Restriction").AsString();
            ctx.DesignOutput("Moderated By").AsString();
            ctx.DesignOutput("Moderated By With Display Names").AsString();
            ctx.DesignOutput("Moderation Enabled").AsString();
            ctx.DesignOutput("Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Object State").AsString();
            ctx.DesignOutput("Organization ID").AsString();
            ctx.DesignOutput("Organizational Unit").AsString();
            ctx.DesignOutput("Policies Included").AsString();
            ctx.DesignOutput("Policies Excluded").AsString();
            ctx.DesignOutput("Primary SMTP Address").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo);
            ctx.DesignOutput("Report To Manager").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("Report To Originator").AsString().WithBooleanFilter().WithBooleanBrowser();
            // The list browsers take their choices from RecipientTypeOptions.List and
            // RecipientTypeDetailsOptions.List.
            ctx.DesignOutput("Recipient Type").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo).WithListBrowser(RecipientTypeOptions.List);
            ctx.DesignOutput("Recipient Type Details").AsString().WithFilter(Filters.Equals | Filters.NotEqualTo).WithListBrowser(RecipientTypeDetailsOptions.List);
            ctx.DesignOutput("Reject Messages From").AsString();
            ctx.DesignOutput("Reject Messages From DG Members").AsString();
            ctx.DesignOutput("Reject Messages From Senders/Members").AsString();
            ctx.DesignOutput("Require Sender Authentication").AsString();
            ctx.DesignOutput("Send Out-of-Office Message To Originator").AsString().WithBooleanFilter().WithBooleanBrowser();
            ctx.DesignOutput("Simple Display Name").AsString().WithFilter(StringRelations);
            ctx.DesignOutput("Send Moderation Notifications").AsString();
            // Filter values on the two non-UTC time outputs are converted to universal time by
            // GetFilterValue before they are sent.
            ctx.DesignOutput("When Changed").AsDateTime().WithDateTimeFilter().WithDateTimeBrowser();
            ctx.DesignOutput("When Created").AsDateTime().WithDateTimeFilter().WithDateTimeBrowser();
            // Filter values on the UTC variants are passed through as strings, without any time
            // zone conversion.
            ctx.DesignOutput("When Changed UTC").AsDateTime().WithDateTimeFilter().WithDateTimeBrowser();
            ctx.DesignOutput("When Created UTC").AsDateTime().WithDateTimeFilter().WithDateTimeBrowser();
            ctx.DesignOutput("Windows Email Address").AsString().WithFilter(StringRelations);
            // A filter-only field with no matching output. OutputBindings binds EmailAddresses to
            // this display name as well, so the filter builder can resolve it to the
            // EmailAddresses property.
            ctx.DesignFilter("Email Addresses Member").WithRelations(StringRelations);

        }

        /// <summary>
        /// Maps each input display name to a cmdlet parameter. BuildRequest applies the whole set
        /// through PsRequestBuilder.BindInputs after it has added its own parameters.
        /// </summary>
        public static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                // "Name Starts With" becomes the cmdlet's -Anr parameter. Validate forbids using
                // it together with activity filters.
                yield return BindInput.StringParameter("Anr").To("Name Starts With");
                yield return BindInput.StringParameter("Identity").To("Distribution Group Identity");
                yield return BindInput.StringParameter("ManagedBy").To("Managed By");
                yield return BindInput.StringParameter("OrganizationalUnit").To("Organizational Unit");
                // The user's text is bound as given. The "Unlimited" default in BuildRequest is
                // added only when this input is absent, so the parameter is set once.
                yield return BindInput.StringParameter("ResultSize").To("Max Result Count");
                yield return BindInput.SwitchParameter("IncludeAcceptMessagesOnlyFromWithDisplayNames").To("Include Accept Messages Only From With Display Names");
                yield return BindInput.SwitchParameter("IncludeGrantSendOnBehalfToWithDisplayNames").To("Include Grant Send On Behalf To With Display Names");
                yield return BindInput.SwitchParameter("IncludeModeratedByWithDisplayNames").To("Include Moderated By With Display Names");
            }
        }

        /// <summary>
        /// Maps cmdlet result property names to published output names. The same sequence feeds the
        /// publisher, the filter builder and InternalOutputNameFrom. Because it is an iterator,
        /// each read re-creates the bindings.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                // List-valued properties are published as one CSV-serialized string per group.
                yield return BindOutput.StringListProperty("AcceptMessagesOnlyFrom", OutputSerializeType.Csv).To("Accept Messages Only From");
                yield return BindOutput.StringListProperty("AcceptMessagesOnlyFromWithDisplayNames", OutputSerializeType.Csv).To("Accept Messages Only From With Display Names");
                yield return BindOutput.StringListProperty("AcceptMessagesOnlyFromDLMembers", OutputSerializeType.Csv).To("Accept Messages Only From DG Members");
                yield return BindOutput.StringListProperty("AcceptMessagesOnlyFromSendersOrMembers", OutputSerializeType.Csv).To("Accept Messages Only From Senders/Members");
                yield return BindOutput.StringListProperty("AddressListMembership", OutputSerializeType.Csv).To("Address List Membership");
                yield return BindOutput.StringProperty("Alias").To("Alias");
                yield return BindOutput.StringListProperty("BypassModerationFromSendersOrMembers", OutputSerializeType.Csv).To("Bypass Moderation From Senders/Members");
                yield return BindOutput.BoolProperty("BypassNestedModerationEnabled").To("Bypass Nested Moderation");
                yield return BindOutput.StringProperty("CustomAttribute1").To("Custom Attribute 1");
                yield return BindOutput.StringProperty("CustomAttribute2").To("Custom Attribute 2");
                yield return BindOutput.StringProperty("CustomAttribute3").To("Custom Attribute 3");
                yield return BindOutput.StringProperty("CustomAttribute4").To("Custom Attribute 4");
                yield return BindOutput.StringProperty("CustomAttribute5").To("Custom Attribute 5");
                yield return BindOutput.StringProperty("CustomAttribute6").To("Custom Attribute 6");
                yield return BindOutput.StringProperty("CustomAttribute7").To("Custom Attribute 7");
                yield return BindOutput.StringProperty("CustomAttribute8").To("Custom Attribute 8");
                yield return BindOutput.StringProperty("CustomAttribute9").To("Custom Attribute 9");
                yield return BindOutput.StringProperty("CustomAttribute10").To("Custom Attribute 10");
                yield return BindOutput.StringProperty("CustomAttribute11").To("Custom Attribute 11");
                yield return BindOutput.StringProperty("CustomAttribute12").To("Custom Attribute 12");
                yield return BindOutput.StringProperty("CustomAttribute13").To("Custom Attribute 13");
                yield return BindOutput.StringProperty("CustomAttribute14").To("Custom Attribute 14");
                yield return BindOutput.StringProperty("CustomAttribute15").To("Custom Attribute 15");
                yield return BindOutput.StringProperty("DistinguishedName").To("Distinguished Name");
                yield return BindOutput.StringProperty("DisplayName").To("Display Name");
                // Both this binding and the next read EmailAddresses. InternalOutputNameFrom stops
                // at the first match, so a "Sort By" of "Email Addresses" resolves through this
                // line.
                yield return BindOutput.StringListProperty("EmailAddresses", OutputSerializeType.Csv).To("Email Addresses");
                // Exists only so the "Email Addresses Member" filter field resolves to a real
                // property name. The same list is also published under that name.
                yield return BindOutput.StringListProperty("EmailAddresses", OutputSerializeType.Csv).To("Email Addresses Member");
                yield return BindOutput.BoolProperty("EmailAddressPolicyEnabled").To("Email Address Policy Enabled");
                yield return BindOutput.StringProperty("ExchangeVersion").To("Exchange Version");
                yield return BindOutput.StringListProperty("ExtensionCustomAttribute1", OutputSerializeType.Csv).To("Extension Custom Attribute 1");
                yield return BindOutput.StringListProperty("ExtensionCustomAttribute2", OutputSerializeType.Csv).To("Extension Custom Attribute 2");
                yield return BindOutput.StringListProperty("ExtensionCustomAttribute3", OutputSerializeType.Csv).To("Extension Custom Attribute 3");
                yield return BindOutput.StringListProperty("ExtensionCustomAttribute4", OutputSerializeType.Csv).To("Extension Custom Attribute 4");
                yield return BindOutput.StringListProperty("ExtensionCustomAttribute5", OutputSerializeType.Csv).To("Extension Custom Attribute 5");
                yield return BindOutput.StringListProperty("GrantSendOnBehalfTo", OutputSerializeType.Csv).To("Grant Send On Behalf To");
                yield return BindOutput.StringListProperty("GrantSendOnBehalfToWithDisplayNames", OutputSerializeType.Csv).To("Grant Send On Behalf To With Display Names");
                yield return BindOutput.StringProperty("GroupType").To("Group Type");
                yield return BindOutput.StringProperty("Guid").To("GUID");
                yield return BindOutput.BoolProperty("HiddenFromAddressListsEnabled").To("Hidden From Address Lists");
                yield return BindOutput.StringProperty("Id").To("ID");
                // Shares its display name with the "Distribution Group Identity" input, so the
                // identity a user passes in and the one published back use the same label.
                yield return BindOutput.StringProperty("Identity").To("Distribution Group Identity");
                yield return BindOutput.BoolProperty("IsValid").To("Is Valid");
                yield return BindOutput.DateTimeProperty("LastExchangeChangedTime").To("Last Exchange Changed Time");
                yield return BindOutput.StringProperty("LegacyExchangeDN").To("Legacy Exchange DN");
                yield return BindOutput.StringProperty("MailTip").To("Mail Tip");
                yield return BindOutput.StringListProperty("MailTipTranslations", OutputSerializeType.Csv).To("Mail Tip Translations");
                yield return BindOutput.StringListProperty("ManagedBy", OutputSerializeType.Csv).To("Managed By");
                // Published as strings even though filters on these two names may send the value
                // as an int; see GetFilterValue.
                yield return BindOutput.StringProperty("MaxSendSize").To("Max Send Size (Bytes)");
                yield return BindOutput.StringProperty("MaxReceiveSize").To("Max Receive Size (Bytes)");
                yield return BindOutput.StringProperty("MemberDepartRestriction").To("Member Depart Restriction");
                yield return BindOutput.StringProperty("MemberJoinRestriction").To("Member Join Restriction");
                yield return BindOutput.StringListProperty("ModeratedBy", OutputSerializeType.Csv).To("Moderated By");
                yield return BindOutput.StringListProperty("ModeratedByWithDisplayNames", OutputSerializeType.Csv).To("Moderated By With Display Names");
                yield return BindOutput.BoolProperty("ModerationEnabled").To("Moderation Enabled");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("ObjectState").To("Object State");
                yield return BindOutput.StringProperty("OrganizationId").To("Organization ID");
                yield return BindOutput.StringProperty("OrganizationalUnit").To("Organizational Unit");
                yield return BindOutput.StringListProperty("PoliciesIncluded", OutputSerializeType.Csv).To("Policies Included");
                yield return BindOutput.StringListProperty("PoliciesExcluded", OutputSerializeType.Csv).To("Policies Excluded");
                yield return BindOutput.StringProperty("PrimarySmtpAddress").To("Primary SMTP Address");
                yield return BindOutput.BoolProperty("ReportToManagerEnabled").To("Report To Manager");
                yield return BindOutput.BoolProperty("ReportToOriginatorEnabled").To("Report To Originator");
                yield return BindOutput.StringProperty("RecipientType").To("Recipient Type");
                yield return BindOutput.StringProperty("RecipientTypeDetails").To("Recipient Type Details");
                yield return BindOutput.StringListProperty("RejectMessagesFrom", OutputSerializeType.Csv).To("Reject Messages From");
                yield return BindOutput.StringListProperty("RejectMessagesFromDLMembers", OutputSerializeType.Csv).To("Reject Messages From DG Members");
                yield return BindOutput.StringListProperty("RejectMessagesFromSendersOrMembers", OutputSerializeType.Csv).To("Reject Messages From Senders/Members");
                yield return BindOutput.BoolProperty("RequireSenderAuthenticationEnabled").To("Require Sender Authentication");
                yield return BindOutput.BoolProperty("SendOofMessageToOriginatorEnabled").To("Send Out-of-Office Message To Originator");
                yield return BindOutput.StringProperty("SimpleDisplayName").To("Simple Display Name");
                yield return BindOutput.StringProperty("SendModerationNotifications").To("Send Moderation Notifications");
                yield return BindOutput.DateTimeProperty("WhenChanged").To("When Changed");
                yield return BindOutput.DateTimeProperty("WhenCreated").To("When Created");
                yield return BindOutput.DateTimeProperty("WhenChangedUTC").To("When Changed UTC");
                yield return BindOutput.DateTimeProperty("WhenCreatedUTC").To("When Created UTC");
                yield return BindOutput.StringProperty("WindowsEmailAddress").To("Windows Email Address");
            }
        }

        /// <summary>
        /// Casts the context to IExecuteContextPs to reach the gateway. A context of any other type
        /// throws InvalidCastException before the cmdlet runs.
        /// </summary>
        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);

            // The publisher gets the gateway's results together with OutputBindings, which decide
            // which properties become which outputs.
            return new PsObjectPublisher(((IExecuteContextPs)ctx).PsGateway.Execute(request), OutputBindings)
            {
                // Names the output that receives the count of returned items. It matches the
                // "Count" output declared in DesignOutputs.
                ItemCountPublishName = "Count"
            };
        }

        /// <summary>
        /// Builds the cmdlet call in a fixed order: result size, sort, filter, then the bound
        /// inputs. The builder returns its result typed more generally, so it is cast back to
        /// PsRequest.
        /// </summary>
        private static PsRequest BuildRequest(IInputContext ctx)
        {
            var request = PsRequest.Create("Get-DistributionGroup");

            // Without this, the cmdlet's own default result limit would apply. When the user gives
            // a value, the ResultSize input binding supplies it instead.
            if (!ctx.ContainsInput("Max Result Count"))
                request.AddParameter("ResultSize", "Unlimited");

            if (ctx.ContainsInput("Sort By"))
            {
                // Users may type either a display name or a property name. For example, "Display
                // Name" becomes "DisplayName", while an unrecognised value is passed through
                // unchanged.
                var sortFieldName = ctx["Sort By"].AsString();
                request.AddParameter("SortBy", InternalOutputNameFrom(sortFieldName));
            }

            if (HaveFilters(ctx))
            {
                // A new builder is created per call over the current OutputBindings, and it turns
                // every activity filter into a single expression string.
                var filter = ExchangeFilterBuilder.Instance(OutputBindings).Build(ctx.ActivityFilters);
                // The doubled braces in the format string are literal braces. Whatever string
                // Build returns, call it X, is sent as "{X}", which is the script-block form the
                // -Filter parameter is given here.
                request.AddParameter("Filter", string.Format("{{{0}}}", filter));
            }

            // Inputs are bound last, so the parameters added above are already on the request when
            // BindInputs runs.
            return (PsRequest)new PsRequestBuilder(request).BindInputs(InputBindings, ctx);
        }

        /// <summary>
        /// Returns the PropertyName of the first binding whose DisplayName or PropertyName equals
        /// the argument. For example, "Max Send Size (Bytes)" gives "MaxSendSize", and
        /// "WhenCreated" returns itself. The comparison is case-sensitive, so "display name"
        /// matches nothing and comes back unchanged.
        /// </summary>
        private static string InternalOutputNameFrom(string displayName)
        {
            foreach (var outputBinding in OutputBindings.Where(outputBinding => outputBinding.DisplayName == displayName || outputBinding.PropertyName == displayName))
                return outputBinding.PropertyName;

            return displayName;
        }

        /// <summary>
        /// A null filter collection and an empty one both count as no filters.
        /// </summary>
        private static bool HaveFilters(IInputContext ctx)
        {
            return ctx.ActivityFilters != null && ctx.ActivityFilters.Count > 0;
        }

        /// <summary>
        /// Rejects a run that sets "Name Starts With" together with any activity filter by throwing
        /// the exception from FiltersIncompatibleWith. Either one on its own passes.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            if (ctx.ContainsInput("Name Starts With") && HaveFilters(ctx))
                throw ExceptionFactory.FiltersIncompatibleWith("Name Starts With");
        }

        /// <summary>
        /// Customises the shared FilterBuilder for this cmdlet. It writes bare property names, uses
        /// PowerShell comparison operators and formats sizes and local times specially. The
        /// constructor is private, so instances come only from Instance.
        /// </summary>
        private class ExchangeFilterBuilder : FilterBuilder
        {
            private ExchangeFilterBuilder(IEnumerable<OutputBinding> outputBindings)
                : base(outputBindings)
            {
            }

            public static ExchangeFilterBuilder Instance(IEnumerable<OutputBinding> outputBindings)
            {
                return new ExchangeFilterBuilder(outputBindings);
            }

            /// <summary>
            /// Property names are written exactly as they appear in OutputBindings, with nothing
            /// around them.
            /// </summary>
            protected override string InternalNameFormat => "{0}";

            /// <summary>
            /// Maps each relation the outputs can offer to a PowerShell comparison operator. Exists
            /// shares -like and DoesNotContain shares -notLike, and the ordering pairs map as
            /// listed. Any relation without a case throws the exception from
            /// UnsupportedRelationException, so a relation added to an output needs a case here
            /// too.
            /// </summary>
            protected override string GetOperator(IFilterCriteria activityFilter, Type type)
            {
                switch (activityFilter.Relation)
                {
                    case Filters.Like:
                        return "-like";
                    case Filters.NotLike:
                        return "-notLike";
                    case Filters.Exists:
                        return "-like";
                    case Filters.DoesNotContain:
                        return "-notLike";
                    case Filters.GreaterThan:
                    case Filters.GreaterThanOrEqualTo:
                        return "-gt";
                    case Filters.LessThan:
                    case Filters.LessThanOrEqualTo:
                        return "-lt";
                    case Filters.Equals:
                        return "-eq";
                    case Filters.NotEqualTo:
                        return "-ne";
                    // OnOrAfter and OnOrBefore give the inclusive -ge and -le. These are the
                    // inclusive relations the size outputs offer.
                    case Filters.OnOrAfter:
                        return "-ge";
                    case Filters.OnOrBefore:
                        return "-le";
                    default:
                        throw ExceptionFactory.UnsupportedRelationException(activityFilter.Relation);
                }
            }

            /// <summary>
            /// Chooses the type used to format a filter value from the filter's display name. Names
            /// without a special case use the type the caller passed in.
            /// </summary>
            protected override string GetFilterValue(IFilterCriteria activityFilter, Type type)
            {
                // Always formatted as a string, whatever type the base builder derived for the
                // field.
                if (activityFilter.Name == "Email Addresses Member")
                    return base.GetFilterValue(activityFilter, typeof(string));

                if (activityFilter.Name == "Max Receive Size (Bytes)" || activityFilter.Name == "Max Send Size (Bytes)")
                {
                    int value;
                    // A value such as "10485760" parses and is formatted as an int. A value such
                    // as "10 MB" does not parse and falls through to the final base call with the
                    // caller's type. The parsed number itself is not used.
                    if (int.TryParse(activityFilter.Value.AsString(), out value))
                        return base.GetFilterValue(activityFilter, typeof(int));
                }

                if (activityFilter.Name == "When Changed" || activityFilter.Name == "When Created")
                {
                    string valueString;
                    // ToUniversalTime treats a DateTime of unspecified kind as local time. For
                    // example, 14:30:00 local at UTC+2 becomes 12:30:00 in the sent string.
                    var value = activityFilter.Value.AsDateTime();
                    value = value.ToUniversalTime();
                    // Uses the invariant culture with a fixed pattern and no fractional seconds or
                    // offset, so the string does not depend on the runner's regional settings.
                    valueString = value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                    // The time string is wrapped in double quotes and returned directly, bypassing
                    // the base formatter.
                    return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", valueString);
                }

                // The UTC outputs are passed to the base as strings, with no conversion to
                // universal time.
                if (activityFilter.Name == "When Changed UTC" || activityFilter.Name == "When Created UTC")
                {
                    return base.GetFilterValue(activityFilter, typeof(string));
                }

                // Every other filter, including size values that did not parse, is formatted by
                // the base using the type the caller supplied.
                return base.GetFilterValue(activityFilter, type);
            }
        }
    }
}
