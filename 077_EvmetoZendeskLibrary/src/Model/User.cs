/*
 * Models a user record read from JSON with Newtonsoft.Json, where each JsonProperty name picks the
 * JSON field that fills a property. The three timestamps arrive as ISO 8601 text and are stored
 * only in their UTC properties. A matching getter-only property converts each one to the running
 * machine's local time on every read. Output and Filter attributes label properties with display
 * names and ids, and some filter ids differ from the JSON names.
 */
using System;
using Newtonsoft.Json;
using Evmeto.Zendesk.Library.Attributes;
using Newtonsoft.Json.Converters;
using Evmeto.Zendesk.Library;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Gets or Sets User
    /// </summary>
    public class User
    {
        [Output("Abilities")]
        [JsonProperty("abilities")]
        public object Abilities { get; set; }

        [Output("Active")]
        [JsonProperty("active")]
        public bool? Active { get; set; }

        [Output("Alias")]
        [JsonProperty("alias")]
        public string Alias { get; set; }

        /// <summary>
        /// The Filter id is created rather than the JSON name created_at, and it declares DateTime
        /// as its type although the property holds a DateTimeOffset; a missing created_at leaves
        /// this null.
        /// </summary>
        [Output("Created At (UTC)")]
        [JsonProperty("created_at")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        [Filter(Name = "Created At (UTC)", Id = "created", Type = typeof(DateTime), Operators = FilterOperator.DateTime)]
        public DateTimeOffset? CreatedAtUtc { get; set; }

        /// <summary>
        /// Recomputed on every read and never stored, so it keeps no value of its own. For example,
        /// 10:00 +00:00 read on a machine at +02:00 gives 12:00 +02:00, which is the same instant.
        /// A null UTC value stays null through the ?. operator.
        /// </summary>
        [Output(Name = "Created At", Id = "created_at_local")]
        public DateTimeOffset? CreatedAt => CreatedAtUtc?.ToLocalTime();

        [Output("Custom Role ID")]
        [JsonProperty("custom_role_id")]
        public long? CustomRoleId { get; set; }

        [Output("Details")]
        [JsonProperty("details")]
        [Filter(Name = "Details", Id = "details", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Details { get; set; }

        [Output("Email")]
        [JsonProperty("email")]
        [Filter(Name = "Email", Id = "email", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo)]
        public string Email { get; set; }

        [Output("External ID")]
        [JsonProperty("external_id")]
        [Filter(Name = "External ID", Id = "external_id", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo)]  
        public string ExternalId { get; set; }

        /// <summary>
        /// It has a Filter but no Output or JsonProperty attribute, so it is only a filter field
        /// and not a labelled output column.
        /// </summary>
        [Filter(Name = "Group", Id = "group", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Group { get; set; }

        [Output("Last Login At (UTC)")]
        [JsonProperty("last_login_at")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? LastLoginAtUtc { get; set; }

        /// <summary>
        /// Follows the same local-time pattern as CreatedAt, deriving its value from LastLoginAtUtc
        /// each time it is read.
        /// </summary>
        [Output(Name = "Last Login At", Id = "last_login_at_local")]
        public DateTimeOffset? LastLoginAt => LastLoginAtUtc?.ToLocalTime();

        [Output("Locale ID")]
        [JsonProperty("locale_id")]
        public long? LocaleId { get; set; }

        /// <summary>
        /// A plain bool, so an absent field reads as false and cannot be told apart from an
        /// explicit false, unlike the nullable Active and Shared.
        /// </summary>
        [Output("Moderator")]
        [JsonProperty("moderator")]
        public bool Moderator { get; set; }

        [Output("Name")]
        [JsonProperty("name")]
        [Filter(Name = "Name", Id = "name", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Name { get; set; }

        [Output("Notes")]
        [JsonProperty("notes")]
        [Filter(Name = "Notes", Id = "notes", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Notes { get; set; }

        [Output("Only Private Comments")]
        [JsonProperty("only_private_comments")]
        public bool OnlyPrivateComments { get; set; }

        [Output("Organization ID")]
        [JsonProperty("organization_id")]
        public long? OrganizationId { get; set; }

        /// <summary>
        /// Like Group, it is filterable by name while OrganizationId carries the numeric JSON
        /// value.
        /// </summary>
        [Filter(Name = "Organization", Id = "organization", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Organization { get; set; }

        [Output("Phone")]
        [JsonProperty("phone")]
        [Filter(Name = "Phone", Id = "phone", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo)]
        public string Phone { get; set; }

        [Output("Role")]
        [JsonProperty("role")]
        [Filter(Name = "Role", Id = "role", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo)]
        public string Role { get; set; }

        [Output("Shared")]
        [JsonProperty("shared")]
        public bool? Shared { get; set; }

        [Output("Shared Phone Number")]
        [JsonProperty("shared_phone_number")]
        public bool? SharedPhoneNumber { get; set; }

        [Output("Signature")]
        [JsonProperty("signature")]
        public string Signature { get; set; }

        /// <summary>
        /// The filter id is_suspended differs from the JSON name suspended; the same pattern holds
        /// for Verified and is_verified.
        /// </summary>
        [Output("Suspended")]
        [JsonProperty("suspended")]
        [Filter(Name = "Suspended", Id = "is_suspended", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo)]
        public bool Suspended { get; set; }

        /// <summary>
        /// The filter declares string as its type, which is the element type, while the property
        /// holds the whole array.
        /// </summary>
        [Output("Tags")]
        [JsonProperty("tags")]
        [Filter(Name = "Tags", Id = "tags", Type = typeof(string), Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string[] Tags { get; set; }

        [Output("Ticket Restriction")]
        [JsonProperty("ticket_restriction")]
        public string TicketRestriction { get; set; }

        [Output("Time Zone")]
        [JsonProperty("time_zone")]
        public string TimeZone { get; set; }

        [Output("Updated At (UTC)")]
        [JsonProperty("updated_at")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? UpdatedAtUtc { get; set; }

        /// <summary>
        /// Derived from UpdatedAtUtc in the same way as the other local timestamps.
        /// </summary>
        [Output(Name = "Updated At", Id = "updated_at_local")]
        public DateTimeOffset? UpdatedAt => UpdatedAtUtc?.ToLocalTime();

        /// <summary>
        /// Nullable, so a user built in code without an id reads as null rather than zero.
        /// </summary>
        [Output("User ID")]
        [JsonProperty("id")]
        public long? Id { get; set; }

        [Output("Verified")]
        [JsonProperty("verified")]
        [Filter(Name = "Verified", Id = "is_verified", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo)]
        public bool Verified { get; set; }
    }
}
