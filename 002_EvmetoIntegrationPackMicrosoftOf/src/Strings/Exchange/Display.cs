/*
 * Holds the human-readable labels for the Exchange activities, written with spaces and sometimes
 * with a unit or UTC marker. The Internal class in the same namespace holds the unspaced
 * PowerShell parameter and property names, and many labels here have a counterpart there. Nested
 * Options classes give the allowed values of choice fields, each as constants plus a List. These
 * values are unspaced tokens, unlike the labels. Labels and Internal names do not always line up
 * word for word, so check both classes when adding or renaming a field.
 */
namespace Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange
{
    public static class Display
    {
        /// <summary>
        /// Labels for the connection configuration and its admin account fields. The Internal class
        /// holds the matching session parameter names, such as ConnectionUri and Credential.
        /// </summary>
        public const string ExchangeConfiguration = "Exchange Configuration";
        public const string ExchangeAdminUser = "Exchange Admin User";
        public const string ExchangeAdminPassword = "Exchange Admin Password";
        public const string MailboxIdentity = "Mailbox Identity";
        /// <summary>
        /// Dates come in local and UTC label pairs, here and for WhenChanged and WhenCreated
        /// further down, so each form of one timestamp gets its own label.
        /// </summary>
        public const string LitigationHoldDate = "Litigation Hold Date";
        public const string LitigationHoldDateUtc = "Litigation Hold Date (UTC)";
        public const string LitigationHoldOwner = "Litigation Hold Owner";
        /// <summary>
        /// Duration has a plain label and one that carries its unit, days. MaxSendSize and
        /// MaxReceiveSize below likewise put their unit, bytes, in parentheses in the label.
        /// </summary>
        public const string LitigationHoldDuration = "Litigation Hold Duration";
        public const string LitigationHoldDurationDays = "Litigation Hold Duration (days)";
        public const string LitigationHoldEnabled = "Litigation Hold Enabled";
        public const string Name = "Name";
        public const string Alias = "Alias";
        /// <summary>
        /// Several labels drop the Enabled suffix that the matching Internal name carries, e.g.
        /// "Bypass Nested Moderation" against BypassNestedModerationEnabled. The same holds for
        /// Hidden From Address Lists, Report To Manager, Report To Originator, Require Sender
        /// Authentication and Send Out-of-Office Message To Originator.
        /// </summary>
        public const string BypassNestedModeration = "Bypass Nested Moderation";
        public const string CopyOwnerToMember = "Copy Owner To Member";
        public const string DisplayName = "Display Name";
        public const string IgnoreNamingPolicy = "Ignore Naming Policy";
        public const string ManagedBy = "Managed By";
        public const string MemberDepartRestriction = "Member Depart Restriction";
        public const string MemberJoinRestriction = "Member Join Restriction";
        /// <summary>
        /// Plural label for a set of members. MemberIdentity further down is the separate singular
        /// label, and Internal has both Members and Member.
        /// </summary>
        public const string MemberIdentities = "Member Identities";
        public const string ModeratedBy = "Moderated By";
        public const string ModeratedByWithDisplayNames = "Moderated By With Display Names";
        /// <summary>
        /// The three Include...WithDisplayNames labels sit beside the plain WithDisplayNames
        /// labels, e.g. ModeratedByWithDisplayNames. Internal carries the same pairs without
        /// spaces.
        /// </summary>
        public const string IncludeAcceptMessagesOnlyFromWithDisplayNames = "Include Accept Messages Only From With Display Names";
        public const string IncludeGrantSendOnBehalfToWithDisplayNames = "Include Grant Send On Behalf To With Display Names";
        public const string IncludeModeratedByWithDisplayNames = "Include Moderated By With Display Names";
        public const string ModerationEnabled = "Moderation Enabled";
        public const string OrganizationalUnit = "Organizational Unit";
        public const string PrimarySmtpAddress = "Primary SMTP Address";
        public const string RoomList = "Room List";
        public const string SendModerationNotifications = "Send Moderation Notifications";
        public const string Type = "Type";
        /// <summary>
        /// Identity labels for the three kinds of object these strings address: mailbox (above),
        /// distribution group and transport rule.
        /// </summary>
        public const string DistributionGroupIdentity = "Distribution Group Identity";
        public const string TransportRuleIdentity = "Transport Rule Identity";
        public const string AcceptMessagesOnlyFrom = "Accept Messages Only From";
        public const string AcceptMessagesOnlyFromWithDisplayNames = "Accept Messages Only From With Display Names";
        /// <summary>
        /// Labels write DG where the matching Internal values write DL, e.g.
        /// AcceptMessagesOnlyFromDLMembers. A search for one spelling will not find the other.
        /// </summary>
        public const string AcceptMessagesOnlyFromDgMembers = "Accept Messages Only From DG Members";
        /// <summary>
        /// A slash separates the alternatives in these labels, while the matching Internal names
        /// spell it Or, e.g. AcceptMessagesOnlyFromSendersOrMembers.
        /// </summary>
        public const string AcceptMessagesOnlyFromSendersOrMembers = "Accept Messages Only From Senders/Members";
        public const string BypassModerationFromSendersOrMembers = "Bypass Moderation From Senders/Members";
        public const string BypassSecurityGroupManagerCheck = "Bypass Security Group Manager Check";
        /// <summary>
        /// Fifteen numbered custom attribute labels follow, then five extension attribute labels.
        /// Internal has the same twenty names one for one, without spaces.
        /// </summary>
        public const string CustomAttribute1 = "Custom Attribute 1";
        public const string CustomAttribute2 = "Custom Attribute 2";
        public const string CustomAttribute3 = "Custom Attribute 3";
        public const string CustomAttribute4 = "Custom Attribute 4";
        public const string CustomAttribute5 = "Custom Attribute 5";
        public const string CustomAttribute6 = "Custom Attribute 6";
        public const string CustomAttribute7 = "Custom Attribute 7";
        public const string CustomAttribute8 = "Custom Attribute 8";
        public const string CustomAttribute9 = "Custom Attribute 9";
        public const string CustomAttribute10 = "Custom Attribute 10";
        public const string CustomAttribute11 = "Custom Attribute 11";
        public const string CustomAttribute12 = "Custom Attribute 12";
        public const string CustomAttribute13 = "Custom Attribute 13";
        public const string CustomAttribute14 = "Custom Attribute 14";
        public const string CustomAttribute15 = "Custom Attribute 15";
        public const string EmailAddresses = "Email Addresses";
        public const string EmailAddressesMember = "Email Addresses Member";
        public const string ExtensionCustomAttribute1 = "Extension Custom Attribute 1";
        public const string ExtensionCustomAttribute2 = "Extension Custom Attribute 2";
        public const string ExtensionCustomAttribute3 = "Extension Custom Attribute 3";
        public const string ExtensionCustomAttribute4 = "Extension Custom Attribute 4";
        public const string ExtensionCustomAttribute5 = "Extension Custom Attribute 5";
        public const string GrantSendOnBehalfTo = "Grant Send On Behalf To";
        public const string GrantSendOnBehalfToWithDisplayNames = "Grant Send On Behalf To With Display Names";
        public const string HiddenFromAddressLists = "Hidden From Address Lists";
        public const string MailTip = "Mail Tip";
        public const string MailTipTranslations = "Mail Tip Translations";
        public const string RejectMessagesFrom = "Reject Messages From";
        public const string RejectMessagesFromDgMembers = "Reject Messages From DG Members";
        public const string RejectMessagesFromSendersOrMembers = "Reject Messages From Senders/Members";
        public const string ReportToManager = "Report To Manager";
        public const string ReportToOriginator = "Report To Originator";
        public const string RequireSenderAuthentication = "Require Sender Authentication";
        /// <summary>
        /// The label spells out Out-of-Office, while the constant name and Internal's
        /// SendOofMessageToOriginatorEnabled use the short form.
        /// </summary>
        public const string SendOofMessageToOriginator = "Send Out-of-Office Message To Originator";
        public const string SimpleDisplayName = "Simple Display Name";
        public const string WindowsEmailAddress = "Windows Email Address";
        public const string Count = "Count";
        public const string DistinguishedName = "Distinguished Name";
        public const string AddressListMembership = "Address List Membership";
        public const string ExchangeVersion = "Exchange Version";
        public const string Guid = "GUID";
        public const string Id = "ID";
        public const string IsValid = "Is Valid";
        public const string LastExchangeChangedTime = "Last Exchange Changed Time";
        public const string LegacyExchangeDn = "Legacy Exchange DN";
        /// <summary>
        /// Both size labels state bytes as their unit, so values shown under them are byte counts.
        /// </summary>
        public const string MaxSendSize = "Max Send Size (Bytes)";
        public const string MaxReceiveSize = "Max Receive Size (Bytes)";
        public const string ObjectState = "Object State";
        public const string OrganizationId = "Organization ID";
        public const string PoliciesIncluded = "Policies Included";
        public const string PoliciesExcluded = "Policies Excluded";
        public const string EmailAddressPolicyEnabled = "Email Address Policy Enabled";
        public const string RecipientType = "Recipient Type";
        public const string RecipientTypeDetails = "Recipient Type Details";
        public const string WhenChanged = "When Changed";
        public const string WhenCreated = "When Created";
        /// <summary>
        /// UTC is upper case in these two labels and in their Internal values (WhenChangedUTC,
        /// WhenCreatedUTC), unlike LitigationHoldDateUtc in Internal.
        /// </summary>
        public const string WhenChangedUtc = "When Changed UTC";
        public const string WhenCreatedUtc = "When Created UTC";
        public const string GroupType = "Group Type";
        public const string Credential = "Credential";
        /// <summary>
        /// A result-limit label and, next to it, Unlimited. Exchange's ResultSize parameter,
        /// Internal.ResultSize, accepts Unlimited as a value.
        /// </summary>
        public const string MaxResultCount = "Max Result Count";
        public const string Unlimited = "Unlimited";
        public const string SortBy = "Sort By";
        public const string NameStartsWith = "Name Starts With";
        /// <summary>
        /// Singular member label, distinct from MemberIdentities above.
        /// </summary>
        public const string MemberIdentity = "Member Identity";
        public const string City = "City";
        public const string Company = "Company";
        public const string CountryOrRegion = "Country Or Region";
        public const string Department = "Department";
        public const string ExchangeGuid = "Exchange GUID";
        public const string ExternalEmailAddress = "External Email Address";
        public const string FirstName = "First Name";
        public const string IsValidSecurityPrincipal = "Is Valid Security Principal";
        public const string LastName = "Last Name";
        public const string Manager = "Manager";
        public const string Office = "Office";
        public const string OwaMailboxPolicy = "OWA Mailbox Policy";
        public const string Phone = "Phone";
        public const string ServerName = "Server Name";
        public const string StateOrProvince = "State Or Province";
        public const string Title = "Title";
        public const string UsageLocation = "Usage Location";
        public const string WhenMailboxCreated = "When Mailbox Created";
        public const string WindowsLiveId = "Windows Live ID";
        public const string Notes = "Notes";
        /// <summary>
        /// Transport rule labels start here. Several differ from their Internal parameter names:
        /// Disclaimer Text (HTML) against ApplyHtmlDisclaimerText, Rule Mode against Mode, Audit
        /// Severity against SetAuditSeverity, and Stop Processing More Rules against
        /// StopRuleProcessing.
        /// </summary>
        public const string DisclaimerTextHtml = "Disclaimer Text (HTML)";
        public const string Priority = "Priority";
        public const string AuditSeverity = "Audit Severity";
        public const string RuleMode = "Rule Mode";
        /// <summary>
        /// Activation and deactivation dates have UTC labels here and plain labels further down.
        /// Internal has ActivationDate and ExpiryDate, with no name containing Deactivation.
        /// </summary>
        public const string ActivationDateUtc = "Activation Date (UTC)";
        public const string DeactivationDateUtc = "Deactivation Date (UTC)";
        public const string StopProcessingMoreRules = "Stop Processing More Rules";
        public const string RuleErrorAction = "Rule Error Action";
        public const string Comments = "Comments";
        /// <summary>
        /// The label for the sender address location setting. Its choices are in
        /// SenderAddressLocationOptions, and its Internal name is SenderAddressLocation.
        /// </summary>
        public const string MatchSenderAddressInMessage = "Match Sender Address In Message";
        /// <summary>
        /// The label says "in message", and its choices are in DisclaimerLocationOptions. The
        /// matching Internal name is ApplyHtmlDisclaimerLocation.
        /// </summary>
        public const string DisclaimerLocation = "Disclaimer Location In Message";
        public const string DisclaimerFallbackAction = "Disclaimer Fallback Action";
        /// <summary>
        /// The singular Action pairs with ActionOptions. The plural Actions, Conditions and
        /// Exceptions are separate labels, each with a same-named Internal value.
        /// </summary>
        public const string Action = "Action";
        public const string Actions = "Actions";
        public const string Conditions = "Conditions";
        public const string Description = "Description";
        public const string DlpPolicy = "DLP Policy";
        public const string DlpPolicyId = "DLP Policy ID";
        public const string Exceptions = "Exceptions";
        public const string ImmutableId = "Immutable ID";
        public const string ManuallyModified = "Manually Modified";
        /// <summary>
        /// The plain counterparts of the UTC activation and deactivation labels above.
        /// </summary>
        public const string ActivationDate = "Activation Date";
        public const string DeactivationDate = "Deactivation Date";
        public const string RuleSubType = "Rule Subtype";
        public const string RuleVersion = "Rule Version";
        public const string State = "State";
        public const string UseLegacyRegex = "Use Legacy Regex";

        /// <summary>
        /// Each nested Options class holds the allowed values of one choice field as constants plus
        /// a List of them. Unlike the labels above, these values are unspaced tokens such as
        /// ApprovalRequired, the form the Exchange cmdlets accept for these settings.
        /// </summary>
        public static class MemberDepartRestrictionOptions
        {
            public const string Closed = "Closed";
            public const string Open = "Open";

            /// <summary>
            /// List is what enumerates the choices. A new value has to be added to List as well as
            /// declared as a constant, or it will not appear in the enumeration.
            /// </summary>
            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Closed, Open };
        }

        /// <summary>
        /// The join restriction has a third value, ApprovalRequired, that the depart restriction
        /// above lacks.
        /// </summary>
        public static class MemberJoinRestrictionOptions
        {
            public const string Closed = "Closed";
            public const string Open = "Open";
            public const string ApprovalRequired = "ApprovalRequired";

            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Closed, Open, ApprovalRequired };
        }

        public static class SendModerationNotificationsOptions
        {
            public const string Always = "Always";
            public const string Internal = "Internal";
            public const string Never = "Never";

            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Always, Internal, Never };
        }

        /// <summary>
        /// Group type choices for the Type and GroupType fields, Distribution or Security.
        /// </summary>
        public static class DistributionGroupTypeOptions
        {
            public const string Distribution = "Distribution";
            public const string Security = "Security";

            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Distribution, Security };
        }

        /// <summary>
        /// Eight recipient types. Every one of these values also appears in
        /// RecipientTypeDetailsOptions below, which holds fifteen.
        /// </summary>
        public static class RecipientTypeOptions
        {
            public const string UserMailbox = "UserMailbox";
            public const string MailUser = "MailUser";
            public const string MailContact = "MailContact";
            public const string MailUniversalDistributionGroup = "MailUniversalDistributionGroup";
            public const string MailUniversalSecurityGroup = "MailUniversalSecurityGroup";
            public const string MailNonUniversalGroup = "MailNonUniversalGroup";
            public const string DynamicDistributionGroup = "DynamicDistributionGroup";
            public const string PublicFolder = "PublicFolder";

            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { UserMailbox, MailUser, MailContact, MailUniversalDistributionGroup, MailUniversalSecurityGroup, MailNonUniversalGroup, DynamicDistributionGroup, PublicFolder };
        }

        public static class RecipientTypeDetailsOptions
        {
            public const string ConferenceRoomMailbox = "ConferenceRoomMailbox";
            public const string EquipmentMailbox = "EquipmentMailbox";
            public const string LegacyMailbox = "LegacyMailbox";
            public const string LinkedMailbox = "LinkedMailbox";
            public const string UserMailbox = "UserMailbox";
            public const string MailContact = "MailContact";
            public const string DynamicDistributionGroup = "DynamicDistributionGroup";
            public const string MailForestContact = "MailForestContact";
            public const string MailNonUniversalGroup = "MailNonUniversalGroup";
            public const string MailUniversalDistributionGroup = "MailUniversalDistributionGroup";
            public const string MailUniversalSecurityGroup = "MailUniversalSecurityGroup";
            public const string MailUser = "MailUser";
            public const string PublicFolder = "PublicFolder";
            public const string SharedMailbox = "SharedMailbox";
            /// <summary>
            /// Unlike the outer label RoomList ("Room List"), this value is the unspaced token
            /// RoomList, the same string as Internal.RoomList.
            /// </summary>
            public const string RoomListInternal = "RoomList";

            /// <summary>
            /// List is sorted alphabetically by value rather than in declaration order.
            /// RoomListInternal (RoomList) therefore falls between PublicFolder and SharedMailbox,
            /// and UserMailbox comes last.
            /// </summary>
            public static readonly System.Collections.Generic.IEnumerable<string> List = new[]
            {
                ConferenceRoomMailbox,
                DynamicDistributionGroup,
                EquipmentMailbox,
                LegacyMailbox,
                LinkedMailbox,
                MailContact,
                MailForestContact,
                MailNonUniversalGroup,
                MailUniversalDistributionGroup,
                MailUniversalSecurityGroup,
                MailUser,
                PublicFolder,
                RoomListInternal,
                SharedMailbox,
                UserMailbox
            };
        }

        /// <summary>
        /// Two authentication type choices, Federated and Managed.
        /// </summary>
        public static class AuthenticationTypeOptions
        {
            public const string Federated = "Federated";
            public const string Managed = "Managed";

            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Federated, Managed };
        }

        public static class ArchiveStateOptions
        {
            public const string None = "None";
            public const string Local = "Local";
            public const string HostedProvisioned = "HostedProvisioned";
            public const string HostedPending = "HostedPending";
            public const string OnPremise = "OnPremise";

            /// <summary>
            /// List puts HostedPending before HostedProvisioned, the reverse of their declaration
            /// order.
            /// </summary>
            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { None, Local, HostedPending, HostedProvisioned, OnPremise };
        }

        /// <summary>
        /// Archive status and mailbox move status below hold the same two values, None and Active,
        /// but as separate classes, so each field can change on its own.
        /// </summary>
        public static class ArchiveStatusOptions
        {
            public const string None = "None";
            public const string Active = "Active";

            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { None, Active };
        }

        public static class MailboxMoveStatusOptions
        {
            public const string None = "None";
            public const string Active = "Active";

            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { None, Active };
        }

        public static class AuditSeverityOptions
        {
            public const string DoNotAudit = "DoNotAudit";
            public const string Low = "Low";
            public const string Medium = "Medium";
            public const string High = "High";

            /// <summary>
            /// Ordered from DoNotAudit up to High, so an enumeration shows the severities in rising
            /// order.
            /// </summary>
            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { DoNotAudit, Low, Medium, High };
        }

        public static class RuleModeOptions
        {
            public const string Audit = "Audit";
            public const string AuditAndNotify = "AuditAndNotify";
            public const string Enforce = "Enforce";

            /// <summary>
            /// Three rule modes, from Audit through AuditAndNotify to Enforce. The matching
            /// Internal parameter name is Mode.
            /// </summary>
            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Audit, AuditAndNotify, Enforce };
        }

        public static class RuleErrorActionOptions
        {
            public const string Defer = "Defer";
            public const string Ignore = "Ignore";

            /// <summary>
            /// Two choices for the RuleErrorAction parameter of the same name in Internal.
            /// </summary>
            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Defer, Ignore };
        }

        public static class SenderAddressLocationOptions
        {
            public const string Envelope = "Envelope";
            public const string Header = "Header";
            public const string HeaderOrEnvelope = "HeaderOrEnvelope";

            /// <summary>
            /// Choices for where the sender address is matched: envelope, header, or either.
            /// </summary>
            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Envelope, Header, HeaderOrEnvelope };
        }

        public static class DisclaimerLocationOptions
        {
            public const string Append = "Append";
            public const string Prepend = "Prepend";

            /// <summary>
            /// Choices for where a disclaimer is placed, used with the ApplyHtmlDisclaimerLocation
            /// name in Internal.
            /// </summary>
            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Append, Prepend };
        }

        public static class DisclaimerFallbackActionOptions
        {
            public const string Wrap = "Wrap";
            public const string Ignore = "Ignore";
            public const string Reject = "Reject";

            /// <summary>
            /// List is alphabetical (Ignore, Reject, Wrap), unlike the declaration order, which
            /// starts with Wrap.
            /// </summary>
            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Ignore, Reject, Wrap };
        }

        public static class ActionOptions
        {
            /// <summary>
            /// The only option value written with spaces, like a label. It differs from the token
            /// values of the other Options classes, and no Internal constant holds this text.
            /// </summary>
            public const string ApplyDisclaimerToMessage = "Apply Disclaimer to Message";

            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { ApplyDisclaimerToMessage };
        }

        public static class StateOptions
        {
            /// <summary>
            /// Choices for the State field of a transport rule, paired with the State label above.
            /// </summary>
            public const string Enabled = "Enabled";
            public const string Disabled = "Disabled";

            public static readonly System.Collections.Generic.IEnumerable<string> List = new[] { Enabled, Disabled };
        }
    }
}
