/*
 * Holds constant strings shared across the pack: a dotted identifier, labels for the SSL and
 * certificate-check settings, a port list with two defaults taken from it, and two timeout labels.
 * It also holds the nested Param class, which names activity inputs and outputs. Every Param
 * member is a const set to a Display const, so each one compiles to the same literal text as its
 * Display source. Editing a Display label therefore changes the matching Param value at the next
 * build.
 */
namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings
{
    public static class Common
    {
        /// <summary>
        /// Dotted identifier text, unlike the spaced labels that follow it.
        /// </summary>
        public const string EvmetoAzureAdIp = "Evmeto.Azure.AD.IP";
        
        /// <summary>
        /// Spaced, human-readable labels for the SSL option and the three certificate checks that
        /// can be skipped; the three Skip labels share one naming pattern.
        /// </summary>
        public const string UseSsl = "Use SSL";
        public const string SkipCaCheck = "Skip CA Check";
        public const string SkipCnCheck = "Skip CN Check";
        public const string SkipRevocationCheck = "Skip Revocation Check";
        /// <summary>
        /// Comma-separated list with four entries; splitting on ',' gives "80", "443", "5985" and
        /// "5986".
        /// </summary>
        public const string PortOptions = "80,443,5985,5986";
        /// <summary>
        /// PortDefault1 equals the first PortOptions entry and PortDefault2 equals the third, so
        /// each default is one of the listed options; the second and fourth entries have no default
        /// constant.
        /// </summary>
        public const string PortDefault1 = "80";
        public const string PortDefault2 = "5985";
        /// <summary>
        /// The two timeout labels state their unit, seconds, in the text itself.
        /// </summary>
        public const string OpenTimeoutSeconds = "Open Timeout (seconds)";
        public const string IdleTimeoutSeconds = "Idle Timeout (seconds)";

        /// <summary>
        /// Input and output names of the activities: the Display labels, so that design, execute
        /// and publish use the same text. IdentifyBy's values are the IdByOptions labels.
        /// </summary>
        public static class Param
        {
            /// <summary>
            /// For example, Param.City and Display.City are both "City". The members are sorted by
            /// name and cover only part of Display's labels; TenantId and NewUserPrincipalName, for
            /// instance, have no Param entry.
            /// </summary>
            public const string AccountEnabled = Display.AccountEnabled;
            public const string AlternateEmailAddresses = Display.AlternateEmailAddresses;
            public const string AssignedLicenses = Display.AssignedLicenses;
            public const string City = Display.City;
            public const string Country = Display.Country;
            public const string Department = Display.Department;
            public const string Descending = Display.Descending;
            public const string Description = Display.Description;
            public const string DisabledPlans = Display.DisabledPlans;
            public const string DisplayName = Display.DisplayName;
            public const string EmailAddress = Display.EmailAddress;
            public const string EnabledStatus = Display.EnabledStatus;
            public const string FirstName = Display.FirstName;
            public const string GroupCount = Display.GroupCount;
            public const string GroupMemberObjectId = Display.GroupMemberObjectId;
            public const string GroupObjectId = Display.GroupObjectId;
            public const string GroupType = Display.GroupType;
            public const string GroupTypes = Display.GroupTypes;
            public const string HasLicenseErrors = Display.HasLicenseErrors;
            /// <summary>
            /// The Param name differs from its source, Display.IdBy, but the value is still
            /// "Identify By".
            /// </summary>
            public const string IdentifyBy = Display.IdBy;
            /// <summary>
            /// Has the same text as UserPrincipalName below, "User Principal Name", which is also
            /// index 1 of Display.IdByOptions.List. A test of IdentifyBy's value against this
            /// constant therefore matches that option.
            /// </summary>
            public const string IdentifyByUserPrincipalName = Display.UserPrincipalName;
            public const string ImmutableId = Display.ImmutableId;
            public const string IsLicensed = Display.IsLicensed;
            public const string LastName = Display.LastName;
            public const string LicenseCount = Display.LicenseCount;
            public const string LicenseSkuId = Display.LicenseSkuId;
            public const string MailEnabled = Display.MailEnabled;
            public const string MobilePhone = Display.MobilePhone;
            /// <summary>
            /// "Object ID" is index 0 of Display.IdByOptions.List, so this value equals the other
            /// Identify By choice.
            /// </summary>
            public const string ObjectId = Display.ObjectId;
            public const string Office = Display.Office;
            public const string OrderBy = Display.OrderBy;
            public const string PasswordNeverExpires = Display.PasswordNeverExpires;
            public const string PasswordResetNotRequiredDuringActivate = Display.PasswordResetNotRequiredDuringActivate;
            public const string PhoneNumber = Display.PhoneNumber;
            public const string PostalCode = Display.PostalCode;
            public const string PreferredLanguage = Display.PreferredLanguage;
            /// <summary>
            /// Copies Display.ReturnMaxResults; Display.ReturnAllResults has no counterpart in
            /// Param.
            /// </summary>
            public const string ReturnMaxResults = Display.ReturnMaxResults;
            public const string SearchString = Display.SearchString;
            public const string SecurityEnabled = Display.SecurityEnabled;
            public const string SkuPartNumber = Display.SkuPartNumber;
            public const string State = Display.State;
            public const string StreetAddress = Display.StreetAddress;
            public const string StrongPasswordRequired = Display.StrongPasswordRequired;
            public const string Title = Display.Title;
            public const string UnlicensedUsers = Display.UnlicensedUsers;
            public const string UsageLocation = Display.UsageLocation;
            public const string UserCount = Display.UserCount;
            public const string UserPrincipalName = Display.UserPrincipalName;
            public const string UserType = Display.UserType;
            public const string WhenCreated = Display.WhenCreated;
        }
    }
}
