/*
 * Describes a help-desk ticket both as a JSON shape, through JsonProperty names and converters,
 * and as a catalogue of fields that ZendeskPropertyInfo reads through Input, Output and Filter
 * attributes. One property can be an input, an output and a filter at once, and each role can have
 * its own id and type. Some properties exist only as filter criteria, while others carry no
 * attribute and take part only in JSON. Every attribute here must pass ZendeskPropertyInfo's
 * checks: it needs a name, plus either an explicit Id or a JsonProperty name, or reflection over
 * Ticket throws.
 */
using Evmeto.Zendesk.Library.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Lists of allowed values are private constants so that one string can feed both an Input's
    /// InputValues and a Filter's FilterValues for the same property.
    /// </summary>
    public class Ticket
    {
        /// <summary>
        /// Split on commas by the attributes' Values, this gives the four allowed priority values.
        /// </summary>
        private const string TicketPriorityList = "urgent,high,normal,low";
        /// <summary>
        /// The filter sets its Id explicitly, while the input and output take "status" from
        /// JsonProperty; all three resolve to type string from the getter.
        /// </summary>
        [Input(Name = "Status", InputValues = TicketStatusList)]
        [Output("Status")]
        [Filter(Name = "Status", Id = "status", Operators = FilterOperator.Numeric, FilterValues = TicketStatusList)]
        [JsonProperty("status")]
        public string Status { get; set; }
        /// <summary>
        /// A const can be used in attribute arguments anywhere in the class, so declaring it below
        /// Status, which uses it, is valid.
        /// </summary>
        private const string TicketStatusList = "new,open,pending,hold,solved,closed";
        [Input(Name = "Priority", InputValues = TicketPriorityList)]
        [Output("Priority")]
        [Filter(Name = "Priority", Id = "priority", Operators = FilterOperator.Numeric, FilterValues = TicketPriorityList)]
        [JsonProperty("priority")]
        public string Priority { get; set; }
        /// <summary>
        /// The filter id "ticket_type" differs from the JSON name "type" that the input and output
        /// fall back to.
        /// </summary>
        [Input(Name = "Type", InputValues = TicketTypes)]
        [Output("Type")]
        [Filter(Name = "Type", Id = "ticket_type", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo, FilterValues = TicketTypes)]
        [JsonProperty("type")]
        public string Type { get; set; }
        private const string TicketTypes = "incident,problem,question,task";
        /// <summary>
        /// Output only, so the id is read back but never offered as an input or filter; its
        /// reported type is long after Nullable is unwrapped.
        /// </summary>
        [JsonProperty("id")]
        [Output(Name = "Ticket ID")]
        public long? Id { get; set; }
        /// <summary>
        /// Input and output share the name "External ID" and both get the id "external_id" from
        /// JsonProperty.
        /// </summary>
        [JsonProperty("external_id")]
        [Input("External ID")]
        [Output("External ID")]
        public string ExternalId { get; set; }
        /// <summary>
        /// The filter forces Type to string, so filtering treats the channel as text, while the
        /// output keeps the Via class as its type.
        /// </summary>
        [JsonProperty("via")]
        [Output("Via")]
        [Filter(Name = "Via", Id = "via", Type = typeof(string), Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo, FilterValues = ViaTypes)]
        public Via Via { get; set; }

        /// <summary>
        /// Values splits only on commas, so the quoted entries keep their quote characters; for
        /// example, get satisfaction in quotes stays one value with quotes around it.
        /// </summary>
        private const string ViaTypes = "mail,get_satisfaction,get_sat,\"get satisfaction\",closed_ticket,ticket_sharing,dropbox,chat,"
                                        + "twitter_dm,\"twitter dm\",\"twitter direct\",twitter_fav,twitter_favorite,\"twitter favorite\","
                                        + "twitter_like,\"twitter like\",twitter,voicemail,phone_call_inbound,phone_call_outbound,phone,sms,"
                                        + "text,\"text message\",api,logmein,logmein_rescue,\"logmein rescue\",facebook_post,\"facebook post\","
                                        + "facebook_message,\"facebook message\",facebook,web,\"web form\",mobile_sdk,\"any_channel\"";

        /// <summary>
        /// IsoDateTimeConverter handles the ISO 8601 text. The filter declares DateTime, while the
        /// output type resolves to DateTimeOffset, and FilterOperator.DateTime offers no
        /// NotEqualTo.
        /// </summary>
        [JsonProperty("created_at")]
        [Output(Name = "Created At (UTC)")]
        [Filter(Name= "Created At (UTC)", Id = "created", Type = typeof(DateTime), Operators = FilterOperator.DateTime)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? CreatedAtUtc { get; set; }


        /// <summary>
        /// There is no JsonProperty here, so the Id must be given or GetId would throw. The value
        /// is the UTC time converted to the machine's local zone, and it is null when CreatedAtUtc
        /// is null.
        /// </summary>
        [Output(Name = "Created At", Id = "created_at_local")]
        public DateTimeOffset? CreatedAt => CreatedAtUtc?.ToLocalTime();

        [JsonProperty("updated_at")]
        [Output(Name = "Updated At (UTC)")]
        [Filter(Name = "Updated At (UTC)", Id = "updated", Type = typeof(DateTime), Operators = FilterOperator.DateTime)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? UpdatedAtUtc { get; set; }

        /// <summary>
        /// Like CreatedAt, this needs an explicit Id because it has no JsonProperty, and it is null
        /// whenever UpdatedAtUtc is null.
        /// </summary>
        [Output(Name = "Updated At", Id = "updated_at_local")]
        public DateTimeOffset? UpdatedAt => UpdatedAtUtc?.ToLocalTime();

        /// <summary>
        /// Input only and mandatory; Type = string means callers supply plain text even though the
        /// property holds a Comment object.
        /// </summary>
        [Input(Name = "Comment", Type = typeof(string), IsMandatory = true)]
        [JsonProperty("comment")]
        public Comment Comment { get; set; }
        /// <summary>
        /// The array type is reported as long[], since GetType unwraps only Nullable.
        /// </summary>
        [JsonProperty("followup_ids")]
        [Output("Followup IDs")]
        public long[] FollowupIds { get; set; }
        /// <summary>
        /// With no Input, Output or Filter attribute, this is left out of every attribute list and
        /// takes part only in JSON.
        /// </summary>
        [JsonProperty("forum_topic_id")]
        public long? ForumTopicId { get; set; }
        /// <summary>
        /// Both roles get the id "problem_id" and type long.
        /// </summary>
        [JsonProperty("problem_id")]
        [Input("Problem ID")]
        [Output("Problem ID")]
        public long? ProblemId { get; set; }
        /// <summary>
        /// Output only; the reported type is bool.
        /// </summary>
        [JsonProperty("has_incidents")]
        [Output("Has Incidents")]
        public bool? HasIncidents { get; set; }
        [JsonProperty("is_public")]
        [Output("Is Public")]
        public bool? IsPublic { get; set; }
        /// <summary>
        /// The filter id "due_date" differs from the JSON name "due_at" that the input and output
        /// use.
        /// </summary>
        [JsonProperty("due_at")]
        [Input("Due At (UTC)")]
        [Output("Due At (UTC)")]
        [Filter(Name = "Due At (UTC)", Id = "due_date", Type = typeof(DateTime), Operators = FilterOperator.DateTime)]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? DueAtUtc { get; set; }

        /// <summary>
        /// Id is explicit for the same reason as CreatedAt, since a computed local-time property
        /// has no JSON name to fall back to.
        /// </summary>
        [Output(Name = "Due At", Id = "due_at_local")]
        public DateTimeOffset? DueAt => DueAtUtc?.ToLocalTime();

        /// <summary>
        /// Filter only; with no explicit Type, the filter type resolves to bool from the bool?
        /// getter.
        /// </summary>
        [JsonProperty("has_attachment")]
        [Filter(Name = "Has Attachment", Id = "has_attachment", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo)]
        public bool? HasAttachment { get; set; }
        /// <summary>
        /// The filter forces Type to string, so a tag filter matches one value while the input and
        /// output stay string[].
        /// </summary>
        [JsonProperty("tags")]
        [Input("Tags")]
        [Output("Tags")]
        [Filter(Name = "Tags", Id = "tags", Type = typeof(string), Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string[] Tags { get; set; }
        [JsonProperty("sharing_agreement_ids")]
        [Output("Sharing Agreement IDs")]
        public long[] SharingAgreementIds { get; set; }
        [JsonProperty("allow_channelback")]
        [Output("Allow Channelback")]
        public bool? AllowChannelback { get; set; }
        [JsonProperty("allow_attachments")]
        [Output("Allow Attachments")]
        public bool? AllowAttachments { get; set; }
        [Input("Requester ID")]
        [Output("Requester ID")]
        [JsonProperty("requester_id")]
        public long? RequesterId { get; set; }
        /// <summary>
        /// CanUpdate = false keeps the submitter settable only when a ticket is created.
        /// </summary>
        [Input("Submitter ID", CanUpdate = false)]
        [Output("Submitter ID")]
        [JsonProperty("submitter_id")]
        public long? SubmitterId { get; set; }
        [Input("Assignee ID")]
        [Output("Assignee ID")]
        [JsonProperty("assignee_id")]
        public long? AssigneeId { get; set; }
        [Input("Group ID")]
        [Output("Group ID")]
        [JsonProperty("group_id")]
        public long? GroupId { get; set; }
        /// <summary>
        /// Input and output both report long[] with the id "collaborator_ids".
        /// </summary>
        [Input("Collaborator IDs")]
        [Output("Collaborator IDs")]
        [JsonProperty("collaborator_ids")]
        public long[] CollaboratorIds { get; set; }
        [Input("Email CC IDs")]
        [Output("Email CC IDs")]
        [JsonProperty("email_cc_ids")]
        public long[] EmailCcIds { get; set; }
        [Input("Follower IDs")]
        [Output("Follower IDs")]
        [JsonProperty("follower_ids")]
        public long[] FollowerIds { get; set; }
        /// <summary>
        /// Form and brand ids carry no attributes and take part only in JSON.
        /// </summary>
        [JsonProperty("ticket_form_id")]
        public long? TicketFormId { get; set; }
        [JsonProperty("brand_id")]
        public long? BrandId { get; set; }
        /// <summary>
        /// Email ccs specified by email address
        /// </summary>
        [JsonProperty("email_ccs")]
        [Input(Name = "Email CCs", Type = typeof(string[]))]
        public List<UserInfo> EmailCcs { get; set; }
        /// <summary>
        /// Additional collaborator usernames in Zendesk
        /// </summary>
        [JsonProperty("additional_collaborators")]
        [Input(Name = "Additional Collaborators", CanCreate = false)]
        public string[] AdditionalCollaborators { get; set; }
        /// <summary>
        /// Email followers specified by email address
        /// </summary>
        [JsonProperty("followers")]
        [Input(Name = "Follower Emails", Type = typeof(string[]))]
        public List<UserInfo> Followers { get; set; }
        /// <summary>
        /// Additional collaborator usernames in Zendesk
        /// </summary>
        [JsonProperty("collaborators")]
        [Input("Collaborators")]
        public string[] Collaborators { get; set; }
        /// <summary>
        /// CanUpdate = false limits the input to creation; the input, output and filter all resolve
        /// to the id "recipient".
        /// </summary>
        [Input(Name = "Recipient Email", CanUpdate = false)]
        [JsonProperty("recipient")]
        [Output("Recipient Email")]
        [Filter(Name = "Recipient", Id = "recipient", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Recipient { get; set; }
        /// <summary>
        /// Input only, so the assignee's email can be sent but is never listed as an output.
        /// </summary>
        [Input("Assignee Email")]
        [JsonProperty("assignee_email")]
        public string AssigneeEmail { get; set; }
        /// <summary>
        /// Output only; the reported type is int after Nullable is unwrapped.
        /// </summary>
        [Output("Comment Count")]
        [JsonProperty("comment_count")]
        public int? CommentCount { get; set; }
        [Output("Incident Count")]
        [JsonProperty("incident_count")]
        public int? IncidentCount { get; set; }
        /// <summary>
        /// Input only; the id comes from JsonProperty as "via_followup_source_id".
        /// </summary>
        [JsonProperty("via_followup_source_id")]
        [Input("Via Followup Source ID")]
        public long? ViaFollowupSourceId { get; set; }
        /// <summary>
        /// The filter gives no Id, so it takes "subject" from JsonProperty; removing that attribute
        /// would make reflection over Ticket throw.
        /// </summary>
        [Output("Subject")]
        [Input("Subject")]
        [Filter(Name = "Subject", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        [JsonProperty("subject")]
        public string Subject { get; set; }
        /// <summary>
        /// No attributes, so this is JSON only.
        /// </summary>
        [JsonProperty("raw_subject")]
        public string RawSubject { get; set; }
        /// <summary>
        /// Output and filter only; descriptions can be read and searched but are not offered as an
        /// input.
        /// </summary>
        [Output("Description")]
        [Filter(Name = "Description", Id = "description", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// No attributes, so the rating is carried in JSON but never listed as an input, output or
        /// filter.
        /// </summary>
        [JsonProperty("satisfaction_rating")]
        public SatisfactionRating SatisfactionRating { get; set; }
        [Output("Organization ID")]
        [JsonProperty("organization_id")]
        public long? OrganizationId { get; set; }
        /// <summary>
        /// CustomFieldsConverter handles the JSON form of the list; with no Input or Output, custom
        /// fields stay out of the attribute lists.
        /// </summary>
        [JsonProperty("custom_fields")]
        [JsonConverter(typeof(CustomFieldsConverter))]
        public List<CustomField> CustomFields { get; set; }

        /// <summary>
        /// This and the properties below are filter-only criteria with no JsonProperty, so each one
        /// needs an explicit Id to pass GetId.
        /// </summary>
        [Filter(Name = "Assignee", Id = "assignee", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Assignee { get; set; }
        [Filter(Name = "CC", Id = "cc", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Cc { get; set; }
        [Filter(Name = "Commenter", Id = "commenter", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Commenter { get; set; }
        [Filter(Name = "Custom Field Value", Id = "fieldvalue", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string CustomFieldValue { get; set; }
        [Filter(Name = "Group", Id = "group", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Group { get; set; }
        /// <summary>
        /// Unlike the other name-based criteria, Organization offers only equality operators.
        /// </summary>
        [Filter(Name = "Organization", Id = "organization", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo)]
        public string Organization { get; set; }
        [Filter(Name = "Requester", Id = "requester", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Requester { get; set; }
        /// <summary>
        /// With no explicit Type, the filter type resolves to DateTime from the DateTime? getter.
        /// </summary>
        [Filter(Name = "Solved", Id = "solved", Operators= FilterOperator.DateTime)]
        public DateTime? Solved { get; set; }
        [Filter(Name = "Submitter", Id = "submitter", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Submitter { get; set; }

        /// <summary>
        /// Email userinfo data for updating recipients
        /// </summary>
        public class UserInfo
        {
            /// <summary>
            /// ID of the user
            /// </summary>
            [JsonProperty("user_id")]
            public long? UserId { get; set; }
            /// <summary>
            /// Email Address of the user
            /// </summary>
            [JsonProperty("user_email")]
            public string UserEmail { get; set; }
            /// <summary>
            /// Name of the user
            /// </summary>
            [JsonProperty("user_Name")]
            public string UserName { get; set; }
            /// <summary>
            /// Action of the user
            /// </summary>
            [JsonProperty("action")]
            public string Action { get; set; } = "put";
        }
    }
}
