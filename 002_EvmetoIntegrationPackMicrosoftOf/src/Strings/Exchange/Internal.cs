/*
 * Holds the exact PowerShell parameter and property names, plus a few fixed values, that the
 * Exchange activities pass to and read from cmdlets. Where the Display class holds spaced labels
 * for people, these are unspaced identifiers, and their spelling follows the cmdlets. The first
 * group opens the remote Exchange session. Most of the rest name mailbox, distribution group and
 * transport rule properties. Two warning text fragments close the class.
 */
namespace Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange
{
    public static class Internal
    {
        /// <summary>
        /// ConfigurationName, ConnectionUri, Credential, Authentication and AllowRedirection match
        /// New-PSSession parameters. Microsoft.Exchange and Basic are values for the first and
        /// fourth of these, and Session matches the Import-PSSession and Remove-PSSession parameter
        /// that passes an open session on.
        /// </summary>
        public const string ConfigurationName = "ConfigurationName";
        public const string MicrosoftExchange = "Microsoft.Exchange";
        public const string ConnectionUri = "ConnectionUri";
        /// <summary>
        /// The endpoint value that pairs with ConnectionUri when the session is opened.
        /// </summary>
        public const string Office365PowerShellUri = "https://outlook.office365.com/powershell";
        public const string Credential = "Credential";
        public const string Authentication = "Authentication";
        public const string Basic = "Basic";
        public const string AllowRedirection = "AllowRedirection";
        public const string Session = "Session";
        /// <summary>
        /// Identity is the common parameter the Get, Set and Remove cmdlets use to pick one object.
        /// </summary>
        public const string Identity = "Identity";
        public const string LitigationHoldEnabled = "LitigationHoldEnabled";
        public const string LitigationHoldDate = "LitigationHoldDate";
        public const string LitigationHoldDateUtc = "LitigationHoldDateUtc";
        public const string LitigationHoldOwner = "LitigationHoldOwner";
        public const string LitigationHoldDuration = "LitigationHoldDuration";
        public const string Name = "Name";
        public const string Alias = "Alias";
        /// <summary>
        /// Several names here carry an Enabled suffix that the same-meaning Display constant lacks.
        /// The spelling follows the cmdlet, not the label.
        /// </summary>
        public const string BypassNestedModerationEnabled = "BypassNestedModerationEnabled";
        public const string CopyOwnerToMember = "CopyOwnerToMember";
        public const string DisplayName = "DisplayName";
        public const string IgnoreNamingPolicy = "IgnoreNamingPolicy";
        public const string ManagedBy = "ManagedBy";
        public const string MemberDepartRestriction = "MemberDepartRestriction";
        public const string MemberJoinRestriction = "MemberJoinRestriction";
        /// <summary>
        /// Plural Members here, and singular Member further down. They are different parameter
        /// names, so the two are not interchangeable.
        /// </summary>
        public const string Members = "Members";
        public const string ModeratedBy = "ModeratedBy";
        public const string ModeratedByWithDisplayNames = "ModeratedByWithDisplayNames";
        public const string ModerationEnabled = "ModerationEnabled";
        public const string IncludeAcceptMessagesOnlyFromWithDisplayNames = "IncludeAcceptMessagesOnlyFromWithDisplayNames";
        public const string IncludeGrantSendOnBehalfToWithDisplayNames = "IncludeGrantSendOnBehalfToWithDisplayNames";
        public const string IncludeModeratedByWithDisplayNames = "IncludeModeratedByWithDisplayNames";
        public const string Notes = "Notes";
        public const string OrganizationalUnit = "OrganizationalUnit";
        public const string PrimarySmtpAddress = "PrimarySmtpAddress";
        public const string RoomList = "RoomList";
        public const string SendModerationNotifications = "SendModerationNotifications";
        public const string Type = "Type";
        public const string GroupType = "GroupType";
        /// <summary>
        /// Matches PowerShell's common Confirm switch.
        /// </summary>
        public const string Confirm = "Confirm";
        public const string AcceptMessagesOnlyFrom = "AcceptMessagesOnlyFrom";
        public const string AcceptMessagesOnlyFromWithDisplayNames = "AcceptMessagesOnlyFromWithDisplayNames";
        /// <summary>
        /// The value writes DLMembers in capitals although the constant name writes Dl. The value
        /// is what reaches PowerShell.
        /// </summary>
        public const string AcceptMessagesOnlyFromDlMembers = "AcceptMessagesOnlyFromDLMembers";
        public const string AcceptMessagesOnlyFromSendersOrMembers = "AcceptMessagesOnlyFromSendersOrMembers";
        public const string BypassModerationFromSendersOrMembers = "BypassModerationFromSendersOrMembers";
        public const string BypassSecurityGroupManagerCheck = "BypassSecurityGroupManagerCheck";
        /// <summary>
        /// Fifteen numbered custom attributes and five extension attributes follow, one for one
        /// with the Display labels of the same names.
        /// </summary>
        public const string CustomAttribute1 = "CustomAttribute1";
        public const string CustomAttribute2 = "CustomAttribute2";
        public const string CustomAttribute3 = "CustomAttribute3";
        public const string CustomAttribute4 = "CustomAttribute4";
        public const string CustomAttribute5 = "CustomAttribute5";
        public const string CustomAttribute6 = "CustomAttribute6";
        public const string CustomAttribute7 = "CustomAttribute7";
        public const string CustomAttribute8 = "CustomAttribute8";
        public const string CustomAttribute9 = "CustomAttribute9";
        public const string CustomAttribute10 = "CustomAttribute10";
        public const string CustomAttribute11 = "CustomAttribute11";
        public const string CustomAttribute12 = "CustomAttribute12";
        public const string CustomAttribute13 = "CustomAttribute13";
        public const string CustomAttribute14 = "CustomAttribute14";
        public const string CustomAttribute15 = "CustomAttribute15";
        public const string EmailAddresses = "EmailAddresses";
        public const string ExtensionCustomAttribute1 = "ExtensionCustomAttribute1";
        public const string ExtensionCustomAttribute2 = "ExtensionCustomAttribute2";
        public const string ExtensionCustomAttribute3 = "ExtensionCustomAttribute3";
        public const string ExtensionCustomAttribute4 = "ExtensionCustomAttribute4";
        public const string ExtensionCustomAttribute5 = "ExtensionCustomAttribute5";
        public const string GrantSendOnBehalfTo = "GrantSendOnBehalfTo";
        public const string GrantSendOnBehalfToWithDisplayNames = "GrantSendOnBehalfToWithDisplayNames";
        /// <summary>
        /// HiddenFromAddressListsEnabled here and HiddenFromAddressLists further down are different
        /// strings. Use whichever the target cmdlet or returned object carries.
        /// </summary>
        public const string HiddenFromAddressListsEnabled = "HiddenFromAddressListsEnabled";
        public const string MailTip = "MailTip";
        public const string MailTipTranslations = "MailTipTranslations";
        public const string RejectMessagesFrom = "RejectMessagesFrom";
        public const string RejectMessagesFromDlMembers = "RejectMessagesFromDLMembers";
        public const string RejectMessagesFromSendersOrMembers = "RejectMessagesFromSendersOrMembers";
        public const string ReportToManagerEnabled = "ReportToManagerEnabled";
        public const string ReportToOriginatorEnabled = "ReportToOriginatorEnabled";
        public const string RequireSenderAuthenticationEnabled = "RequireSenderAuthenticationEnabled";
        public const string SendOofMessageToOriginatorEnabled = "SendOofMessageToOriginatorEnabled";
        public const string SimpleDisplayName = "SimpleDisplayName";
        public const string WindowsEmailAddress = "WindowsEmailAddress";
        public const string DistinguishedName = "DistinguishedName";
        public const string AddressListMembership = "AddressListMembership";
        public const string ExchangeVersion = "ExchangeVersion";
        public const string Guid = "Guid";
        public const string Id = "Id";
        public const string IsValid = "IsValid";
        public const string LastExchangeChangedTime = "LastExchangeChangedTime";
        /// <summary>
        /// The value ends in DN in capitals, unlike the constant name.
        /// </summary>
        public const string LegacyExchangeDn = "LegacyExchangeDN";
        public const string MaxSendSize = "MaxSendSize";
        public const string MaxReceiveSize = "MaxReceiveSize";
        public const string ObjectState = "ObjectState";
        public const string OrganizationId = "OrganizationId";
        public const string PoliciesIncluded = "PoliciesIncluded";
        public const string PoliciesExcluded = "PoliciesExcluded";
        public const string EmailAddressPolicyEnabled = "EmailAddressPolicyEnabled";
        public const string RecipientType = "RecipientType";
        public const string RecipientTypeDetails = "RecipientTypeDetails";
        public const string WhenChanged = "WhenChanged";
        public const string WhenCreated = "WhenCreated";
        /// <summary>
        /// UTC is upper case in these two values (WhenChangedUTC, WhenCreatedUTC), whereas
        /// LitigationHoldDateUtc above writes Utc. Keep each spelling as given.
        /// </summary>
        public const string WhenChangedUtc = "WhenChangedUTC";
        public const string WhenCreatedUtc = "WhenCreatedUTC";
        /// <summary>
        /// Anr, ResultSize, SortBy and Filter match parameters of the Exchange Get cmdlets used
        /// when listing objects. ResultSize also accepts Unlimited.
        /// </summary>
        public const string Anr = "Anr";
        public const string ResultSize = "ResultSize";
        public const string SortBy = "SortBy";
        public const string Filter = "Filter";
        public const string Member = "Member";
        public const string City = "City";
        public const string Company = "Company";
        public const string CountryOrRegion = "CountryOrRegion";
        public const string Department = "Department";
        public const string ExchangeGuid = "ExchangeGuid";
        public const string ExternalEmailAddress = "ExternalEmailAddress";
        public const string FirstName = "FirstName";
        public const string IsValidSecurityPrincipal = "IsValidSecurityPrincipal";
        public const string LastName = "LastName";
        public const string Manager = "Manager";
        public const string Office = "Office";
        public const string OwaMailboxPolicy = "OwaMailboxPolicy";
        public const string Phone = "Phone";
        public const string ServerName = "ServerName";
        public const string StateOrProvince = "StateOrProvince";
        public const string Title = "Title";
        public const string UsageLocation = "UsageLocation";
        public const string WhenMailboxCreated = "WhenMailboxCreated";
        public const string WindowsLiveId = "WindowsLiveId";
        public const string HiddenFromAddressLists = "HiddenFromAddressLists";
        /// <summary>
        /// Transport rule parameter names start here. Several differ from their Display labels:
        /// ExpiryDate for the deactivation date, SetAuditSeverity for audit severity, Mode for rule
        /// mode, and StopRuleProcessing for stop processing more rules.
        /// </summary>
        public const string ApplyHtmlDisclaimerText = "ApplyHtmlDisclaimerText";
        public const string ApplyHtmlDisclaimerLocation = "ApplyHtmlDisclaimerLocation";
        public const string ApplyHtmlDisclaimerFallbackAction = "ApplyHtmlDisclaimerFallbackAction";
        public const string ActivationDate = "ActivationDate";
        public const string ExpiryDate = "ExpiryDate";
        public const string SetAuditSeverity = "SetAuditSeverity";
        public const string Comments = "Comments";
        public const string SenderAddressLocation = "SenderAddressLocation";
        public const string Priority = "Priority";
        public const string RuleErrorAction = "RuleErrorAction";
        public const string Mode = "Mode";
        public const string StopRuleProcessing = "StopRuleProcessing";
        public const string Actions = "Actions";
        public const string Conditions = "Conditions";
        public const string Description = "Description";
        public const string DlpPolicy = "DlpPolicy";
        public const string DlpPolicyId = "DlpPolicyId";
        public const string Exceptions = "Exceptions";
        public const string ImmutableId = "ImmutableId";
        public const string ManuallyModified = "ManuallyModified";
        public const string RuleSubType = "RuleSubType";
        public const string RuleVersion = "RuleVersion";
        public const string State = "State";
        public const string UseLegacyRegex = "UseLegacyRegex";

        /// <summary>
        /// These two are text fragments rather than names. The first concerns connections made with
        /// AllowRedirection above. The second matches the warning PowerShell gives when imported
        /// commands use unapproved verbs.
        /// </summary>
        public const string ConnectionRedirectedWarning = "Your connection has been redirected to the following URI";
        public const string NamesContainUnapprovedVerbsWarning = "unapproved verbs that might make them less discoverable";
    }
}
