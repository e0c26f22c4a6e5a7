/*
 * Holds key-style strings that pair with the Display labels. Most members share a name with a
 * Display constant and hold that label without spaces, up to letter case. For example,
 * Display.FirstName is "First Name" and Internal.FirstName is "FirstName". A few members differ in
 * wording or casing. The later blocks add names that have no Display constant, and two members are
 * phrases rather than keys.
 */
namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings
{
    public static class Internal
    {
        /// <summary>
        /// Mail and Id have no Display constant of the same name, and IsSystem is shorter than
        /// Display.IsSystemGroup.
        /// </summary>
        public const string CommonName = "CommonName";
        public const string Description = "Description";
        public const string DisplayName = "DisplayName";
        public const string EmailAddress = "EmailAddress";
        public const string Mail = "Mail";
        public const string IsSystem = "IsSystem";
        public const string UserPrincipalName = "UserPrincipalName";
        public const string NewUserPrincipalName = "NewUserPrincipalName";
        public const string TenantId = "TenantId";
        /// <summary>
        /// RemoveFromRecycleBin, Force and ReturnDeletedUsers have no top-level Display constant;
        /// Display's RemoveFromRecycleBin sits inside RemoveOptionsOptions.
        /// </summary>
        public const string RemoveFromRecycleBin = "RemoveFromRecycleBin";
        public const string ObjectId = "ObjectId";
        public const string Id = "Id";
        public const string Force = "Force";
        public const string ReturnDeletedUsers = "ReturnDeletedUsers";

        /// <summary>
        /// Keys follow the order of Display's input names with spaces removed. AssignedLicenses and
        /// the confirm-password labels have no key here, and MailAlias and AccountEnabled appear
        /// near the end of the class instead.
        /// </summary>
        public const string AlternateEmailAddresses = "AlternateEmailAddresses";
        public const string BlockCredential = "BlockCredential";
        public const string City = "City";
        public const string Country = "Country";
        public const string Department = "Department";
        public const string Fax = "Fax";
        public const string FirstName = "FirstName";
        public const string ForceChangePassword = "ForceChangePassword";
        public const string ImmutableId = "ImmutableId";
        public const string LastName = "LastName";
        public const string LicenseAssignment = "LicenseAssignment";
        public const string LicenseOptions = "LicenseOptions";
        public const string MobilePhone = "MobilePhone";
        public const string Office = "Office";
        public const string Password = "Password";
        public const string NewPassword = "NewPassword";
        public const string PasswordNeverExpires = "PasswordNeverExpires";
        public const string PhoneNumber = "PhoneNumber";
        public const string PostalCode = "PostalCode";
        public const string PreferredLanguage = "PreferredLanguage";
        public const string State = "State";
        public const string StreetAddress = "StreetAddress";
        public const string StrongPasswordRequired = "StrongPasswordRequired";
        public const string Title = "Title";
        public const string UsageLocation = "UsageLocation";
        /// <summary>
        /// Where Display's input list has AllResults and EnabledStatus, this block has All and
        /// EnabledFilter, and their text differs from those labels.
        /// </summary>
        public const string All = "All";
        public const string DomainName = "DomainName";
        public const string EnabledFilter = "EnabledFilter";

        /// <summary>
        /// Several filter keys add an Only suffix that the Display labels lack. For example, "Has
        /// Errors" pairs with "HasErrorsOnly", and "Unlicensed Users" pairs with
        /// "UnlicensedUsersOnly".
        /// </summary>
        public const string HasErrorsOnly = "HasErrorsOnly";
        /// <summary>
        /// The text starts with a lower-case letter, unlike the member name, so a case-sensitive
        /// match needs exactly "hasMembersWithLicenseErrors".
        /// </summary>
        public const string HasMembersWithLicenseErrors = "hasMembersWithLicenseErrors";
        /// <summary>
        /// The text keeps "Only", while Display.LicenseReconciliationNeededOnly reads "License
        /// Reconciliation Needed".
        /// </summary>
        public const string LicenseReconciliationNeededOnly = "LicenseReconciliationNeededOnly";
        public const string LiveId = "LiveId";
        public const string MaxResults = "MaxResults";
        public const string SearchString = "SearchString";
        public const string Synchronized = "Synchronized";
        public const string UnlicensedUsersOnly = "UnlicensedUsersOnly";

        /// <summary>
        /// Output keys, one for each Display output name and in the same order. Casing can differ
        /// from the label: "Alternative Security IDs" pairs with "AlternativeSecurityIds".
        /// </summary>
        public const string AlternateMobilePhones = "AlternateMobilePhones";
        public const string AlternativeSecurityIds = "AlternativeSecurityIds";
        public const string CloudExchangeRecipientDisplayType = "CloudExchangeRecipientDisplayType";
        public const string DirSyncProvisioningErrors = "DirSyncProvisioningErrors";
        public const string Errors = "Errors";
        public const string IndirectLicenseErrors = "IndirectLicenseErrors";
        public const string IsBlackberryUser = "IsBlackberryUser";
        public const string IsLicensed = "IsLicensed";
        public const string LastDirSyncTime = "LastDirSyncTime";
        public const string LastPasswordChangeTimestamp = "LastPasswordChangeTimestamp";
        public const string LicenseReconciliationNeeded = "LicenseReconciliationNeeded";
        public const string Licenses = "Licenses";
        /// <summary>
        /// The text starts with "MS" in capitals although the member name uses "Ms"; the Display
        /// partner reads "Microsoft Exchange Recipient Type Details".
        /// </summary>
        public const string MsExchRecipientTypeDetails = "MSExchRecipientTypeDetails";
        public const string OverallProvisioningStatus = "OverallProvisioningStatus";
        public const string PasswordResetNotRequiredDuringActivate = "PasswordResetNotRequiredDuringActivate";
        public const string PortalSettings = "PortalSettings";
        public const string ServiceInformation = "ServiceInformation";
        public const string SignInName = "SignInName";
        public const string SoftDeletionTimestamp = "SoftDeletionTimestamp";
        public const string StrongAuthenticationMethods = "StrongAuthenticationMethods";
        public const string StrongAuthenticationPhoneAppDetails = "StrongAuthenticationPhoneAppDetails";
        public const string StrongAuthenticationProofupTime = "StrongAuthenticationProofupTime";
        public const string StrongAuthenticationRequirements = "StrongAuthenticationRequirements";
        public const string StrongAuthenticationUserDetails = "StrongAuthenticationUserDetails";
        /// <summary>
        /// Display's label starts with "STS" in capitals, while this key uses "Sts".
        /// </summary>
        public const string StsRefreshTokensValidFrom = "StsRefreshTokensValidFrom";
        public const string UserType = "UserType";
        public const string ValidationStatus = "ValidationStatus";
        public const string WhenCreated = "WhenCreated";

        /// <summary>
        /// There is no Display constant by these names; Display.EnabledStatusOptions lists
        /// "Enabled" and "Disabled" as separate choices.
        /// </summary>
        public const string EnabledOnly = "EnabledOnly";
        public const string DisabledOnly = "DisabledOnly";

        /// <summary>
        /// Paired license keys whose text equals their member names.
        /// </summary>
        public const string AddLicenses = "AddLicenses";
        public const string RemoveLicenses = "RemoveLicenses";

        /// <summary>
        /// These two are phrases rather than keys: "User Not Found" is in title case and "group
        /// does not exist" is all lower case.
        /// </summary>
        public const string UserNotFound = "User Not Found";
        public const string GroupNotFound = "group does not exist";

        /// <summary>
        /// DisabledPlans is Display's "Disabled Plans" without the space; SkuId is shorter than
        /// Display.LicenseSkuId's "License SKU ID".
        /// </summary>
        public const string SkuId = "SkuId";
        public const string DisabledPlans = "DisabledPlans";

        /// <summary>
        /// AccountName and SkuPartNumber match Display labels without spaces; ServicePlans is
        /// shorter than Display.ServicePlansProvisioningStatus.
        /// </summary>
        public const string AccountName = "AccountName";
        public const string SkuPartNumber = "SkuPartNumber";
        public const string ServicePlans = "ServicePlans";

        /// <summary>
        /// Each group key is its Display label with spaces removed, such as "Group Types" becoming
        /// "GroupTypes".
        /// </summary>
        public const string GroupType = "GroupType";
        public const string GroupTypes = "GroupTypes";
        public const string MailEnabled = "MailEnabled";
        public const string SecurityEnabled = "SecurityEnabled";

        /// <summary>
        /// MemberObjectTypes has no Display constant; the other two match Display.GroupObjectId and
        /// Display.GroupMemberObjectId without spaces, up to letter case.
        /// </summary>
        public const string GroupObjectId = "GroupObjectId";
        public const string GroupMemberObjectId = "GroupMemberObjectId";
        public const string MemberObjectTypes = "MemberObjectTypes";

        /// <summary>
        /// GroupMemberType, MailAlias and AccountEnabled have Display partners. GivenName,
        /// OtherMails, FaxNumber, JobTitle, OfficeLocation and the OnPremises and DateTime keys
        /// have none.
        /// </summary>
        public const string GroupMemberType = "GroupMemberType";
        public const string MailAlias = "MailAlias";
        public const string AccountEnabled = "AccountEnabled";
        public const string OtherMails = "OtherMails";
        public const string FaxNumber = "FaxNumber";
        public const string GivenName = "GivenName";
        public const string OnPremisesImmutableId = "OnPremisesImmutableId";
        public const string OnPremisesLastSyncDateTime = "OnPremisesLastSyncDateTime";
        public const string LastPasswordChangeDateTime = "LastPasswordChangeDateTime";
        public const string OfficeLocation = "OfficeLocation";
        public const string CreatedDateTime = "CreatedDateTime";
        public const string DeletedDateTime = "DeletedDateTime";
        public const string JobTitle = "JobTitle";

        /// <summary>
        /// AssignedLicenseSkuIds and Surname also have no Display constant of the same name.
        /// </summary>
        public const string AssignedLicenseSkuIds = "AssignedLicenseSkuIds";
        public const string Surname = "Surname";
    }
}
