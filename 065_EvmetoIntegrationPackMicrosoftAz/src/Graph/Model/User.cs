/*
 * Maps a Graph user from its JSON fields and adds read-only properties, ignored by the serializer,
 * that reshape those fields for outputs. They derive an inverse of accountEnabled, license SKU
 * strings, a single phone, local times from the UTC timestamps via ModelUtils, and password flags
 * read from passwordPolicies and passwordProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    public class User
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("accountEnabled")]
        public bool? AccountEnabled { get; set; }

        [JsonIgnore]
        public bool? BlockCredential => AccountEnabled.HasValue ? (bool?)!AccountEnabled.Value : null;

        [JsonProperty("assignedLicenses")]
        public IEnumerable<AssignedLicense> AssignedLicenses { get; set; }

        [JsonIgnore]
        public IEnumerable<string> AssignedLicenseSkuIds => AssignedLicenses?.Select(l => l.SkuId.ToString());

        [JsonIgnore]
        public bool IsLicensed => AssignedLicenseSkuIds?.Any() ?? false;

        [JsonProperty("businessPhones")]
        public IEnumerable<string> BusinessPhones { get; set; }

        /// <summary>
        /// Only the first business phone is exposed; a null or empty list gives null.
        /// </summary>
        [JsonIgnore] public string PhoneNumber => BusinessPhones?.FirstOrDefault();

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("createdDateTime")]
        public DateTime? CreatedDateTimeUtc { get; set; }

        [JsonIgnore]
        public DateTime? CreatedDateTime => ModelUtils.GetLocalDateTime(CreatedDateTimeUtc);

        [JsonProperty("deletedDateTime")]
        public DateTime? DeletedDateTime { get; set; }

        [JsonProperty("department")]
        public string Department { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("faxNumber")]
        public string FaxNumber { get; set; }

        [JsonProperty("givenName")]
        public string GivenName { get; set; }

        [JsonProperty("jobTitle")]
        public string JobTitle { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("lastPasswordChangeDateTime")]
        public DateTime? LastPasswordChangeDateTimeUtc { get; set; }

        [JsonIgnore]
        public DateTime? LastPasswordChangeDateTime => ModelUtils.GetLocalDateTime(LastPasswordChangeDateTimeUtc);

        [JsonProperty("mail")]
        public string Mail { get; set; }

        [JsonProperty("mailNickname")]
        public string MailNickname { get; set; }

        [JsonProperty("mobilePhone")]
        public string MobilePhone { get; set; }

        [JsonProperty("officeLocation")]
        public string OfficeLocation { get; set; }

        [JsonProperty("onPremisesImmutableId")]
        public string OnPremisesImmutableId { get; set; }

        [JsonProperty("onPremisesLastSyncDateTime")]
        public DateTime? OnPremisesLastSyncDateTime { get; set; }

        [JsonProperty("otherMails")]
        public IEnumerable<string> OtherMails { get; set; }

        /// <summary>
        /// On serialization the key is written even when the value is null, so the JSON carries
        /// passwordPolicies: null.
        /// </summary>
        [JsonProperty("passwordPolicies", NullValueHandling = NullValueHandling.Include,
            DefaultValueHandling = DefaultValueHandling.Include)]
        public string PasswordPolicies { get; set; }

        /// <summary>
        /// Both flags are ordinal, case-sensitive substring tests: "DisablePasswordExpiration,
        /// DisableStrongPassword" makes PasswordNeverExpires true and StrongPasswordRequired false,
        /// while a null policy gives false and true.
        /// </summary>
        [JsonIgnore]
        public bool PasswordNeverExpires => PasswordPolicies != null && PasswordPolicies.Contains("DisablePasswordExpiration");

        [JsonIgnore]
        public bool StrongPasswordRequired => PasswordPolicies == null || !PasswordPolicies.Contains("DisableStrongPassword");

        [JsonProperty("passwordProfile")]
        public PasswordProfile PasswordProfile { get; set; }

        [JsonIgnore]
        public bool PasswordResetNotRequiredDuringActivate
        {
            // True when there is no PasswordProfile or its ForceChangePasswordNextSignIn is
            // anything but true; only an explicit true makes this false.
            get => PasswordProfile != null ? PasswordProfile.ForceChangePasswordNextSignIn != true : true;
        }

        [JsonProperty("postalCode")]
        public string PostalCode { get; set; }

        [JsonProperty("preferredLanguage")]
        public string PreferredLanguage { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("stateAddress")]
        public string StateAddress { get; set; }

        [JsonProperty("streetAddress")]
        public string StreetAddress { get; set; }

        [JsonProperty("usageLocation")]
        public string UsageLocation { get; set; }

        [JsonProperty("userPrincipalName")]
        public string UserPrincipalName { get; set; }

        [JsonProperty("userType")]
        public string UserType { get; set; }
    }
}
