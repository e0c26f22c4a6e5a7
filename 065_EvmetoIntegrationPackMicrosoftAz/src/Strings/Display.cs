/*
 * Defines the human-readable label text for the pack: configuration fields, action names, input
 * and output names, and nested classes that each list a fixed set of choices. Each nested List is
 * a string array built once, when its class is first used. It is typed as IEnumerable<string> and
 * keeps the order written here. Common.Param copies many of these labels as consts, so a label
 * edited here changes those Param values too once the code is rebuilt.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings
{
    public static class Display
    {
        // Configuration
        public const string AzureAdConfiguration = "Azure AD Configuration";
        /// <summary>
        /// Configuration field labels; each begins with "Azure AD ", and none of them is copied
        /// into Common.Param.
        /// </summary>
        public const string AzureAdUsername = "Azure AD UserName";
        public const string AzureAdPassword = "Azure AD Password";
        public const string AzureAdTenantId = "Azure AD Tenant ID";
        public const string AzureAdClientId = "Azure AD Client ID";
        public const string AzureAdClientSecret = "Azure AD Client Secret";

        // Action names
        public const string AddUser = "Add User";
        /// <summary>
        /// The Activities classes write the same text as UpdateUser, UpdateUserPassword and
        /// UpdateUserUpn as literals in their Activity attributes and CommandFactory calls. Editing
        /// one of these constants leaves those literals unchanged.
        /// </summary>
        public const string GetUser = "Get User";
        public const string GetUsers = "Get Users";
        public const string UpdateUser = "Update User";
        public const string AddUserLicense = "Add User License";
        public const string GetUserLicense = "Get User License";
        public const string RemoveUserLicense = "Remove User License";
        public const string UpdateUserPassword = "Update User Password";
        public const string UpdateUserUpn = "Update User UPN";
        public const string RemoveUser = "Remove User";
        public const string GetGroups = "Get Groups";
        public const string GetGroupMembers = "Get Group Members";
        public const string AddGroupMember = "Add Group Member";
        public const string RemoveGroupMember = "Remove Group Member";

        /// <summary>
        /// ObjectId, GroupObjectId, GroupMemberObjectId, DisplayName, Description and EmailAddress
        /// are also copied into Common.Param; CommonName, IsSystemGroup, TenantId and
        /// NewUserPrincipalName are not.
        /// </summary>
        public const string CommonName = "Common Name";
        public const string Description = "Description";
        public const string DisplayName = "Display Name";
        public const string EmailAddress = "Email Address";
        public const string IsSystemGroup = "Is System Group";
        /// <summary>
        /// "User Principal Name" serves as a field label and as the second IdByOptions choice.
        /// Common.Param reaches it under two names, UserPrincipalName and
        /// IdentifyByUserPrincipalName.
        /// </summary>
        public const string UserPrincipalName = "User Principal Name";
        public const string NewUserPrincipalName = "New User Principal Name";
        public const string TenantId = "Tenant ID";
        public const string RemoveOptions = "Remove Options";
        public const string ObjectId = "Object ID";
        public const string GroupObjectId = "Group Object ID";
        public const string GroupMemberObjectId = "Group Member Object ID";

        // Input names
        public const string IdBy = "Identify By";
        public const string AccountEnabled = "Account Enabled";
        public const string AlternateEmailAddresses = "Alternate Email Addresses";
        public const string AssignedLicenses = "Assigned Licenses";
        public const string BlockCredential = "Block Credential";
        public const string City = "City";
        public const string Country = "Country";
        public const string Department = "Department";
        public const string Fax = "Fax";
        public const string FirstName = "First Name";
        public const string ForceChangePassword = "Force Change Password";
        public const string ImmutableId = "Immutable ID";
        public const string LastName = "Last Name";
        public const string LicenseAssignment = "License Assignment";
        public const string LicenseOptions = "License Options";
        public const string MailAlias = "Mail Alias";
        public const string MobilePhone = "Mobile Phone";
        public const string Office = "Office";
        public const string Password = "Password";
        /// <summary>
        /// Password labels come in two pairs, Password with PasswordConfirm and NewPassword with
        /// NewPasswordConfirm. In each pair, the confirm text is its partner plus " Confirm".
        /// </summary>
        public const string PasswordConfirm = "Password Confirm";
        public const string NewPassword = "New Password";
        public const string NewPasswordConfirm = "New Password Confirm";
        public const string PasswordNeverExpires = "Password Never Expires";
        public const string PhoneNumber = "Phone Number";
        public const string PostalCode = "Postal Code";
        public const string PreferredLanguage = "Preferred Language";
        public const string State = "State";
        public const string StreetAddress = "Street Address";
        public const string StrongPasswordRequired = "Strong Password Required";
        public const string Title = "Title";
        public const string UsageLocation = "Usage Location";
        /// <summary>
        /// "All Results" is a separate label from ReturnAllResults further down, whose text is
        /// "Return All Results".
        /// </summary>
        public const string AllResults = "All Results";
        public const string DomainName = "Domain Name";
        public const string EnabledStatus = "Enabled Status";
        public const string HasErrors = "Has Errors";
        public const string HasLicenseErrors = "Has License Errors";
        /// <summary>
        /// Its text, "License Reconciliation Needed", equals LicenseReconciliationNeeded among the
        /// output names, so a lookup by text cannot tell the two apart.
        /// </summary>
        public const string LicenseReconciliationNeededOnly = "License Reconciliation Needed";
        public const string LiveId = "Live ID";
        public const string SearchString = "Search String";
        public const string OrderBy = "Order By";
        public const string Descending = "Descending";
        public const string Synchronized = "Synchronized";
        public const string UnlicensedUsers = "Unlicensed Users";

        // Output names
        public const string AlternateMobilePhones = "Alternate Mobile Phones";
        public const string AlternativeSecurityIds = "Alternative Security IDs";
        public const string CloudExchangeRecipientDisplayType = "Cloud Exchange Recipient Display Type";
        public const string DirSyncProvisioningErrors = "DirSync Provisioning Errors";
        public const string Errors = "Errors";
        public const string IndirectLicenseErrors = "Indirect License Errors";
        public const string IsBlackberryUser = "Is Blackberry User";
        public const string IsLicensed = "Is Licensed";
        public const string LastDirSyncTime = "Last DirSync Time";
        public const string LastPasswordChangeTimestamp = "Last Password Change Timestamp";
        public const string LicenseReconciliationNeeded = "License Reconciliation Needed";
        public const string Licenses = "Licenses";
        /// <summary>
        /// The wording is spelled out here, while Internal.MsExchRecipientTypeDetails holds
        /// "MSExchRecipientTypeDetails", so this label is not that key with spaces added.
        /// </summary>
        public const string MsExchRecipientTypeDetails = "Microsoft Exchange Recipient Type Details";
        public const string OverallProvisioningStatus = "Overall Provisioning Status";
        public const string PasswordResetNotRequiredDuringActivate = "Password Reset Not Required During Activate";
        public const string PortalSettings = "Portal Settings";
        public const string ServiceInformation = "Service Information";
        public const string SignInName = "Sign In Name";
        public const string SoftDeletionTimestamp = "Soft Deletion Timestamp";
        public const string StrongAuthenticationMethods = "Strong Authentication Methods";
        public const string StrongAuthenticationPhoneAppDetails = "Strong Authentication Phone App Details";
        public const string StrongAuthenticationProofupTime = "Strong Authentication Proofup Time";
        public const string StrongAuthenticationRequirements = "Strong Authentication Requirements";
        public const string StrongAuthenticationUserDetails = "Strong Authentication User Details";
        public const string StsRefreshTokensValidFrom = "STS Refresh Tokens Valid From";
        public const string UserType = "User Type";
        public const string ValidationStatus = "Validation Status";
        public const string WhenCreated = "When Created";

        /// <summary>
        /// UserCount, GroupCount, ReturnMaxResults, DisabledPlans and LicenseSkuId are copied into
        /// Common.Param. GroupMemberCount, ReturnAllResults, FromRecycleBin and LicenseUpdateType
        /// are not.
        /// </summary>
        public const string UserCount = "User Count";
        public const string GroupCount = "Group Count";
        public const string GroupMemberCount = "Group Member Count";
        public const string ReturnAllResults = "Return All Results";
        public const string ReturnMaxResults = "Return Max Results";
        public const string FromRecycleBin = "From Recycle Bin";
        public const string LicenseUpdateType = "License Update Type";
        public const string DisabledPlans = "Disabled Plans";
        public const string LicenseSkuId = "License SKU ID";

        public const string AccountName = "Account Name";
        public const string SkuPartNumber = "SKU Part Number";
        public const string ServicePlansProvisioningStatus = "Service Plans Provisioning Status";
        public const string LicenseCount = "License Count";
        public const string NewGeneratedPassword = "New Generated Password";
        public const string GroupType = "Group Type";
        public const string GroupTypes = "Group Types";
        public const string MailEnabled = "Mail Enabled";
        public const string SecurityEnabled = "Security Enabled";
        public const string GroupMemberType = "Group Member Type";


        /// <summary>
        /// Choices for Identify By, built from the ObjectId and UserPrincipalName constants, so the
        /// options and the field labels share their text.
        /// </summary>
        public class IdByOptions
        {
            /// <summary>
            /// The order is fixed: index 0 is "Object ID" and index 1 is "User Principal Name".
            /// </summary>
            public static readonly IEnumerable<string> List = new[] {ObjectId, UserPrincipalName};
        }

        /// <summary>
        /// Each choice is also a public const, so a selected value can be compared with
        /// MoveToRecycleBin, RemoveFromRecycleBin or RemovePermanently directly.
        /// </summary>
        public class RemoveOptionsOptions
        {
            public const string MoveToRecycleBin = "Move to Recylce Bin";
            public const string RemoveFromRecycleBin = "Remove from Recycle Bin";
            public const string RemovePermanently = "Remove Permanently";

            /// <summary>
            /// List follows the declaration order above, so MoveToRecycleBin is first and
            /// RemovePermanently is last.
            /// </summary>
            public static readonly IEnumerable<string> List = new[]
                {MoveToRecycleBin, RemoveFromRecycleBin, RemovePermanently};
        }

        /// <summary>
        /// The All member's text is "Enabled and Disabled", not "All", so comparisons have to use
        /// the constant rather than the member name.
        /// </summary>
        public class EnabledStatusOptions
        {
            public const string All = "Enabled and Disabled";
            public const string Enabled = "Enabled";
            public const string Disabled = "Disabled";

            /// <summary>
            /// All comes first in List, followed by Enabled and then Disabled.
            /// </summary>
            public static readonly IEnumerable<string> List = new[] {All, Enabled, Disabled};
        }

        /// <summary>
        /// Status values are written as single words, such as "PendingInput" and
        /// "PendingActivation", unlike the spaced labels elsewhere in Display; None is first in
        /// List.
        /// </summary>
        public class ProvisioningStatusOptions
        {
            public const string None = "None";
            public const string Success = "Success";
            /// <summary>
            /// Error has the same text as ValidationStatusOptions.Error, and Disabled below has the
            /// same text as EnabledStatusOptions.Disabled.
            /// </summary>
            public const string Error = "Error";
            public const string PendingInput = "PendingInput";
            public const string Disabled = "Disabled";
            public const string PendingActivation = "PendingActivation";

            public static readonly IEnumerable<string> List = new[]
                {None, Success, Error, PendingInput, Disabled, PendingActivation};
        }

        /// <summary>
        /// The text of each user type equals its member name, and List holds them in the order
        /// Other, Member, Guest, Viral.
        /// </summary>
        public class UserTypeOptions
        {
            public const string Other = "Other";
            public const string Member = "Member";
            public const string Guest = "Guest";
            public const string Viral = "Viral";

            public static readonly IEnumerable<string> List = new[] { Other, Member, Guest, Viral };
        }

        /// <summary>
        /// Three status values; "NotAvailable" is one word, in the same style as
        /// ProvisioningStatusOptions.
        /// </summary>
        public class ValidationStatusOptions
        {
            public const string NotAvailable = "NotAvailable";
            public const string Healthy = "Healthy";
            public const string Error = "Error";

            public static readonly IEnumerable<string> List = new[] {NotAvailable, Healthy, Error};
        }


        /// <summary>
        /// Numeric choices kept as text: the private const holds 1 to 10, separated by commas.
        /// </summary>
        public class DisabledPlanCountOptions
        {
            private const string Options = "1,2,3,4,5,6,7,8,9,10";
            
            /// <summary>
            /// Split(',') runs once in the static initializer and yields ten strings, "1" through
            /// "10", in ascending order. They stay strings, so an ordinal text sort places "10"
            /// right after "1", and a caller must parse one to use it as a number.
            /// </summary>
            public static readonly IEnumerable<string> List = Options.Split(',');
        }

        /// <summary>
        /// Two member types, listed as "Group" then "User", each a single word with no spaces.
        /// </summary>
        public class GroupMemberTypeOptions
        {
            public const string Group = "Group";
            public const string User = "User";

            public static readonly IEnumerable<string> List = new[] {Group, User};

        }
    }
}
