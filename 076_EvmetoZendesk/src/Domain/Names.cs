/*
 * Holds the string constants the module shares between its commands, connection settings,
 * discovery metadata and Zendesk API payloads, so each value is spelled in one place. Nested
 * static classes group the values by use: verb-noun command names, connection setting keys,
 * parameter names paired with display labels, parameter set names, record types, sort choices,
 * custom field type codes and ticket JSON keys. The list properties at the end build a fresh
 * List<object> on every read, so a caller may add or remove items without changing what later
 * callers see.
 */
using System.Collections.Generic;

namespace Evmeto.Zendesk.Domain
{
    public class Names
    {
        /// <summary>
        /// Command names in verb-noun form, each noun prefixed with Zendesk.
        /// </summary>
        public static class Command
        {
            public const string NewTicket = "New-ZendeskTicket";
            public const string SetTicket = "Set-ZendeskTicket";
            public const string RemoveTicket = "Remove-ZendeskTicket";
            public const string GetRecord = "Get-ZendeskRecord";
            public const string GetComment = "Get-ZendeskComment";
        }

        /// <summary>
        /// Names of the settings a connection carries, used as keys.
        /// </summary>
        public static class Configuration
        {
            public const string LicenseKey = "LicenseKey";
            public const string SubDomain = "SubDomain";
            public const string Username = "Username";
            public const string Token = "Token";
        }

        /// <summary>
        /// Lower-case custom field type codes; TicketExtensions.CustomFieldValue switches on the
        /// same literals, so a new type needs a case there too or it ends in
        /// CustomFieldTypeNotSupported. RegularExpression maps to the short code regexp.
        /// </summary>
        public static class CustomFieldType
        {
            public const string Text = "text";
            public const string Textarea = "textarea";
            public const string Tagger = "tagger";
            public const string Integer = "integer";
            public const string Decimal = "decimal";
            public const string Date = "date";
            public const string Checkbox = "checkbox";
            public const string Multiselect = "multiselect";
            public const string PartialCreditCard = "partialcreditcard";
            public const string RegularExpression = "regexp";
        }

        /// <summary>
        /// Human-readable labels that contain spaces; RecordType is the same text that
        /// EmptyRecordTypeException puts in its message.
        /// </summary>
        public static class Discovery
        {
            public const string SearchBy = "Search By";
            public const string Filters = "Filters";
            public const string RecordId = "Record Id";
            public const string RecordType = "Record Type";
            public const string Query = "Query";
            public const string RequestBy = "Request By";
            public const string RequesterName = "Requester Name";
            public const string RequesterEmail = "Requester Email";
        }

        /// <summary>
        /// Labels for parameters; each mirrors the Parameter entry of the same member name with
        /// spaces added, and RecordId, TicketId and RequestId spell ID in capitals.
        /// </summary>
        public static class DisplayName
        {
            public const string Connection = "Connection";
            public const string RecordId = "Record ID";
            public const string TicketId = "Ticket ID";
            public const string RequestId = "Request ID";
            public const string RequesterName = "Requester Name";
            public const string RequesterEmail = "Requester Email";
            public const string RequesterLocale = "Requester Locale";
            public const string Permanently = "Permanently";
            public const string Ascending = "Ascending";
            public const string OrderBy = "Order By";
            public const string Query = "Query";
        }

        /// <summary>
        /// Parameter names without spaces; every entry except Values and RecordType has a
        /// DisplayName label of the same member name.
        /// </summary>
        public static class Parameter
        {
            public const string Connection = "Connection";
            public const string TicketId = "TicketId";
            public const string RecordId = "RecordId";
            public const string RequestId = "RequestId";
            public const string Values = "Values";
            public const string RequesterName = "RequesterName";
            public const string RequesterEmail = "RequesterEmail";
            public const string RequesterLocale = "RequesterLocale";
            public const string Permanently = "Permanently";
            public const string Ascending = "Ascending";
            public const string OrderBy = "OrderBy";
            public const string RecordType = "RecordType";
            public const string Query = "Query";
        }

        /// <summary>
        /// Parameter set names, one for each way of locating records (by record id, filter, query,
        /// requester email or requester name), plus Default.
        /// </summary>
        public static class ParameterSet
        {
            public const string Default = "Default";
            public const string ByRecordId = "ByRecordId";
            public const string ByFilter = "ByFilter";
            public const string ByQuery = "ByQuery";
            public const string ByRequesterEmail = "ByRequesterEmail";
            public const string ByRequesterName = "ByRequesterName";
        }

        /// <summary>
        /// Record type names; the RecordTypes list below repeats the same four strings as literals,
        /// so the two must be kept in step.
        /// </summary>
        public static class RecordType
        {
            public const string Ticket = "Ticket";
            public const string User = "User";
            public const string Organization = "Organization";
            public const string Group = "Group";
        }

        /// <summary>
        /// Sort labels with spaces; SortByOptionsTicket offers all five, while SortByOptions offers
        /// only the two timestamp ones.
        /// </summary>
        public static class SortBy
        {
            public const string UpdatedAt = "Updated At";
            public const string CreatedAt = "Created At";
            public const string Priority = "Priority";
            public const string Status = "Status";
            public const string TicketType = "Ticket Type";
        }

        /// <summary>
        /// Snake-case keys of ticket properties as they appear in Zendesk ticket JSON.
        /// </summary>
        public static class TicketFieldId
        {
            public const string AdditionalCollaborators = "additional_collaborators";
            public const string AssigneeEmail = "assignee_email";
            public const string AssigneeId = "assignee_id";
            public const string BrandId = "brand_id";
            public const string CollaboratorIds = "collaborator_ids";
            public const string Collaborators = "collaborators";
            public const string Comment = "comment";
            public const string DueAt = "due_at";
            public const string EmailCcIds = "email_cc_ids";
            public const string EmailCcs = "email_ccs";
            public const string ExternalId = "external_id";
            public const string FollowerIds = "follower_ids";
            public const string Followers = "followers";
            public const string GroupId = "group_id";
            public const string OrganizationId = "organization_id";
            public const string Priority = "priority";
            public const string ProblemId = "problem_id";
            public const string Recipient = "recipient";
            public const string RequesterId = "requester_id";
            public const string Status = "status";
            public const string Subject = "subject";
            public const string SubmitterId = "submitter_id";
            public const string Tags = "tags";
            public const string TicketFormId = "ticket_form_id";
            public const string Type = "type";
            public const string ViaFollowupSourceId = "via_followup_source_id";
            public const string CustomFields = "custom_fields";
        }

        /// <summary>
        /// Record type choices as a new List&lt;object&gt; on each read, in the order Ticket, User,
        /// Organization, Group.
        /// </summary>
        public static List<object> RecordTypes => new List<object>
                                                  {
                                                      "Ticket",
                                                      "User",
                                                      "Organization",
                                                      "Group"
                                                  };

        /// <summary>
        /// Ticket sort choices in alphabetical order, using the same text as the SortBy constants.
        /// </summary>
        public static List<object> SortByOptionsTicket => new List<object>
                                                          {
                                                              "Created At",
                                                              "Priority",
                                                              "Status",
                                                              "Ticket Type",
                                                              "Updated At"
                                                          };

        /// <summary>
        /// Sort choices for the other record types, limited to the two timestamps.
        /// </summary>
        public static List<object> SortByOptions => new List<object>
                                                    {
                                                        "Created At",
                                                        "Updated At"
                                                    };
    }
}
