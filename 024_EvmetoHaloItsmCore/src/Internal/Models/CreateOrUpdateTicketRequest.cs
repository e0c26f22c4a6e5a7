/*
 * Carries ticket data between C# and the JSON used to create or update a ticket: each property
 * binds to one key through JsonPropertyName, and value-type properties are nullable so unset ones
 * stay null instead of turning into zero or false. Keys that no property claims are kept in
 * AdditionalFields, and both collection properties create themselves on first read. Many
 * properties also carry a TicketField tag pairing a numeric id with a second field name;
 * System.Text.Json ignores that tag, so it never changes the JSON. The TicketType constructor
 * seeds the two type ids, while the empty one leaves everything unset.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    /// <summary>
    /// Various fields can only be used when <see cref="CreateOrUpdateTicketRequest"/> is created.
    /// Consult https://halo.servicedesk.net/apidoc#/Tickets/post_api_Tickets for details
    /// </summary>
    public sealed class CreateOrUpdateTicketRequest
    {
        /// <summary>
        /// Backing field for CustomFields: null until the getter first runs, which then creates and
        /// stores an empty list, so later reads see the same list.
        /// </summary>
        private List<CustomField> _customFields;
        /// <summary>
        /// Backing field for AdditionalFields, filled the same way; setting it to null is undone by
        /// the next read, which creates a new empty dictionary.
        /// </summary>
        private Dictionary<string, object> _additionalFields;

        /// <summary>
        /// Seeds a new request with the ticket type's ids: ItilTicketTypeId and Id land in
        /// ItilTicketTypeId and TicketTypeId, and every other property stays unset. In this
        /// parameter list TicketType means the model type, not the string property of the same
        /// name, since C# looks up only types in a type position.
        /// </summary>
        public CreateOrUpdateTicketRequest(TicketType ticketType)
        {
            ItilTicketTypeId = ticketType.ItilTicketTypeId;
            TicketTypeId = ticketType.Id;
        }

        /// <summary>
        /// Leaves all properties unset; with a public parameterless constructor present,
        /// System.Text.Json uses it when reading JSON into this type.
        /// </summary>
        public CreateOrUpdateTicketRequest()
        {
        }

        [JsonPropertyName("account_manager")]
        public string AccountManager { get; set; }

        /// <summary>
        /// Cost-like and hour-like values here are strings, so a number must be formatted by the
        /// caller before it is set, e.g. 12.5 is assigned as "12.5" and written as a JSON string.
        /// </summary>
        [JsonPropertyName("actualcost")]
        public string ActualCost { get; set; }

        /// <summary>
        /// Extension data: when written, each entry becomes its own top-level JSON property beside
        /// the named ones, and when read, every key no property claims is stored here. Since the
        /// getter never returns null, callers can add entries directly, e.g.
        /// AdditionalFields["extra"] = 1 puts "extra": 1 into the body.
        /// </summary>
        [JsonExtensionData]
        public Dictionary<string, object> AdditionalFields { get => _additionalFields ?? (_additionalFields = new Dictionary<string, object>()); set => _additionalFields = value; }

        [JsonPropertyName("addressfrom")]
        public string AddressFrom { get; set; }

        /// <summary>
        /// Nullable so that an unset agent differs from id 0; whether a null is written or skipped
        /// depends on the serializer options the caller passes. The TicketField tag only annotates
        /// the property and does not affect the JSON key.
        /// </summary>
        [TicketField(14, "assignedtoint")]
        [JsonPropertyName("agent_id")]
        public int? AgentId { get; set; }

        [JsonPropertyName("agent_name")]
        public string AgentName { get; set; }

        [JsonPropertyName("approval_cab_name")]
        public string ApprovalCabName { get; set; }

        [JsonPropertyName("approval_process_id")]
        public int? ApprovalProcessId { get; set; }

        [JsonPropertyName("approval_process_step_name")]
        public string ApprovalProcessStepName { get; set; }

        [JsonPropertyName("approval_status")]
        public string ApprovalStatus { get; set; }

        [JsonPropertyName("approvedby")]
        public string ApprovedBy { get; set; }

        /// <summary>
        /// Written as a JSON array of ResourceBase values; null stays null rather than becoming an
        /// empty array.
        /// </summary>
        [TicketField(4, "N/A")]
        [JsonPropertyName("assets")]
        public ResourceBase[] Assets { get; set; }

        [JsonPropertyName("asset_site")]
        public string AssetSite { get; set; }

        [JsonPropertyName("asset_type")]
        public string AssetType { get; set; }

        [JsonPropertyName("asset_type_name")]
        public string AssetTypeName { get; set; }

        [JsonPropertyName("attachment_count")]
        public string AttachmentCount { get; set; }

        /// <summary>
        /// Backout plan
        /// </summary>
        [TicketField(-86, "fbackoutplan")]
        [JsonPropertyName("backoutplan")]
        public string BackoutPlan { get; set; }

        /// <summary>
        /// The category names are shifted by one between key and tag: Category1 is keyed
        /// "category_1" but tagged "category2", and Category2 and Category4 follow the same
        /// pattern.
        /// </summary>
        [TicketField(5, "category2")]
        [JsonPropertyName("category_1")]
        public string Category1 { get; set; }

        [TicketField(6, "category3")]
        [JsonPropertyName("category_2")]
        public string Category2 { get; set; }

        [TicketField(8, "category5")]
        [JsonPropertyName("category_4")]
        public string Category4 { get; set; }

        [JsonPropertyName("causedby")]
        public string CausedBy { get; set; }

        [TicketField(-82, "fchangeinformationhtml")]
        [JsonPropertyName("changeinformation_html")]
        public string ChangeInformationHtml { get; set; }

        [JsonPropertyName("changestate")]
        public string ChangeState { get; set; }

        [JsonPropertyName("chargehours")]
        public string ChargeHours { get; set; }

        [JsonPropertyName("chargerate")]
        public string ChargeRate { get; set; }

        [JsonPropertyName("client_id")]
        public int? ClientId { get; set; }

        [JsonPropertyName("client_name")]
        public string ClientName { get; set; }

        [JsonPropertyName("closure_agent_id")]
        public int? ClosureAgentId { get; set; }

        [JsonPropertyName("closure_note")]
        public string ClosureNote { get; set; }

        /// <summary>
        /// Communication plan (optional)
        /// </summary>
        [TicketField(-87, "fcommunicationplan")]
        [JsonPropertyName("communicationplan")]
        public string CommunicationPlan { get; set; }

        [TicketField(-72, "fcost")]
        [JsonPropertyName("cost")]
        public string Cost { get; set; }

        [JsonPropertyName("crated_by")]
        public string CreatedBy { get; set; }

        [JsonPropertyName("createdfrom_id")]
        public int? CreatedFromId { get; set; }

        [JsonPropertyName("createdfrom_summary")]
        public string CreatedFromSummary { get; set; }

        [JsonPropertyName("currentelapsedhours")]
        public string CurrentelapsedHours { get; set; }

        /// <summary>
        /// Never null when read: the first get stores a new empty list, so a request with no custom
        /// fields still writes "customfields": [] rather than null.
        /// </summary>
        [JsonPropertyName("customfields")]
        public List<CustomField> CustomFields { get => _customFields ?? (_customFields = new List<CustomField>()); set => _customFields = value; }

        /// <summary>
        /// Dates are DateTimeOffset?, which System.Text.Json writes by default in ISO 8601 form
        /// with the offset kept, e.g. a time three hours ahead of UTC keeps its +03:00 suffix.
        /// </summary>
        [JsonPropertyName("dateassigned")]
        public DateTimeOffset? DateAssigned { get; set; }

        /// <summary>
        /// Several tags pass "N/A", the same text the attribute uses when no name is given, so for
        /// these only the numeric id tells them apart.
        /// </summary>
        [TicketField(65, "N/A")]
        [JsonPropertyName("dateclosed")]
        public DateTimeOffset? DateClosed { get; set; }

        [JsonPropertyName("datecreated")]
        public DateTimeOffset? DateCreated { get; set; }

        [JsonPropertyName("date_fully_closed")]
        public DateTimeOffset? DateFullyClosed { get; set; }

        /// <summary>
        /// The property name differs from its key: DateReported is sent as "dateoccurred", and its
        /// tag name is "dateoccured"; renaming the C# property changes neither.
        /// </summary>
        [TicketField(11, "dateoccured")]
        [JsonPropertyName("dateoccurred")]
        public DateTimeOffset? DateReported { get; set; }

        [JsonPropertyName("deadlinedate")]
        public DateTimeOffset? DeadlineDate { get; set; }

        [JsonPropertyName("deleted")]
        public bool? Deleted { get; set; }

        [JsonPropertyName("deleted_date")]
        public DateTimeOffset? DeletedDate { get; set; }

        [TicketField(25, "fDeliveryAddress")]
        [JsonPropertyName("delivery_address")]
        public Address DeliveryAddress { get; set; }

        [JsonPropertyName("department_id")]
        public int? DepartmentId { get; set; }

        /// <summary>
        /// Summary details (optional)
        /// </summary>
        [TicketField(3, "symptom2")]
        [JsonPropertyName("details")]
        public string Details { get; set; }

        [JsonPropertyName("device_name")]
        public string DeviceName { get; set; }

        [JsonPropertyName("elapsed_resolution_hours")]
        public string ElapsedResolutionHours { get; set; }

        [JsonPropertyName("elapsed_response_hours")]
        public string ElapsedResponseHours { get; set; }

        [JsonPropertyName("enddatetime")]
        public DateTimeOffset? EndDatetime { get; set; }

        [JsonPropertyName("estimate")]
        public string Estimate { get; set; }

        [JsonPropertyName("estimatedays")]
        public string Estimatedays { get; set; }

        [JsonPropertyName("faultcode")]
        public string FaultCode { get; set; }

        [JsonPropertyName("firstname")]
        public string Firstname { get; set; }

        [JsonPropertyName("first_responsedate")]
        public DateTimeOffset? FirstResponseDate { get; set; }

        [TicketField(78, "N/A")]
        [JsonPropertyName("fixbydate")]
        public DateTimeOffset? FixbyDate { get; set; }

        [JsonPropertyName("followupdate")]
        public DateTimeOffset? FollowupDate { get; set; }

        /// <summary>
        /// Neither constructor sets Id, so it stays null unless the caller assigns it.
        /// </summary>
        [JsonPropertyName("id")]
        public int? Id { get; set; }

        [JsonPropertyName("impactdescription")]
        public string ImpactDescription { get; set; }

        /// <summary>
        /// ImpactId and ImpactLevel are distinct integers keyed "impact" and "impactlevel"; neither
        /// is range-checked here.
        /// </summary>
        [TicketField(27, "impact")]
        [JsonPropertyName("impact")]
        public int? ImpactId { get; set; }

        [TicketField(-84, "fimpactlevel")]
        [JsonPropertyName("impactlevel")]
        public int? ImpactLevel { get; set; }

        [JsonPropertyName("import_details_id")]
        public int? ImportDetailsId { get; set; }

        [JsonPropertyName("isbillable")]
        public bool? IsBillable { get; set; }

        [JsonPropertyName("hasbeenclosed")]
        public bool? IsClosed { get; set; }

        /// <summary>
        /// Down time (optional)
        /// </summary>
        [JsonPropertyName("is_downtime")]
        [TicketField(-145, "fisdowntime")]
        public bool? IsDownTime { get; set; }

        /// <summary>
        /// Flags are bool?, so an unset flag stays null instead of defaulting to false.
        /// </summary>
        [JsonPropertyName("flagged")]
        public bool? IsFlagged { get; set; }

        [JsonPropertyName("inactive")]
        public bool? IsInactive { get; set; }

        [JsonPropertyName("read")]
        public bool? IsRead { get; set; }

        [JsonPropertyName("reviewed")]
        public bool? IsReviewed { get; set; }

        /// <summary>
        /// Sensitive? (optional)
        /// </summary>
        [TicketField(-122, "fissensitive")]
        [JsonPropertyName("is_sensitive")]
        public bool? IsSensitive { get; set; }

        /// <summary>
        /// The TicketType constructor fills ItilTicketTypeId below but leaves this name null, so
        /// the two can disagree only if the caller sets them separately.
        /// </summary>
        [JsonPropertyName("itilname")]
        public string ItilTicketType { get; set; }

        [JsonPropertyName("itil_requesttype_id")]
        public int? ItilTicketTypeId { get; set; }

        /// <summary>
        /// Justification (optional)
        /// </summary>
        [TicketField(-83, "fjustification")]
        [JsonPropertyName("justification")]
        public string Justification { get; set; }

        [JsonPropertyName("lastactiondate")]
        public DateTimeOffset? LastActionDate { get; set; }

        [JsonPropertyName("lastname")]
        public string LastName { get; set; }

        [JsonPropertyName("merged_into_id")]
        public int? MergedIntoId { get; set; }

        /// <summary>
        /// Next review date (optional)
        /// </summary>
        [TicketField(-151, "fnextreviewdate")]
        [JsonPropertyName("next_review_date")]
        public DateTimeOffset? NextReviewDate { get; set; }

        [JsonPropertyName("nonbillable_time")]
        public string NonbillableTime { get; set; }

        [JsonPropertyName("nonchargehours")]
        public string NonChargeHours { get; set; }

        [JsonPropertyName("notepad")]
        [TicketField(-140, "notepad")]
        public string Notepad { get; set; }
        [JsonPropertyName("onhold")]
        public bool? Onhold { get; set; }

        [JsonPropertyName("opened_by")]
        public string OpenedBy { get; set; }

        [JsonPropertyName("organisation_id")]
        public int? OrganisationId { get; set; }

        [JsonPropertyName("original_agent")]
        public string OriginalAgent { get; set; }

        [JsonPropertyName("owning_service_name")]
        public string OwningServiceName { get; set; }

        [JsonPropertyName("phonenumber")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// The plan dates use uneven keys: the end is "planneddateend" and the start just
        /// "planneddate".
        /// </summary>
        [JsonPropertyName("planneddateend")]
        public DateTimeOffset? PlannedEndDate { get; set; }

        [JsonPropertyName("planneddate")]
        public DateTimeOffset? PlannedStartDate { get; set; }

        /// <summary>
        /// Tagged with the name "seriousness" while keyed "priority_id"; only the JSON key matters
        /// when the object is serialized.
        /// </summary>
        [TicketField(10, "seriousness")]
        [JsonPropertyName("priority_id")]
        public int? PriorityId { get; set; }

        [JsonPropertyName("reportedby")]
        public string ReportedBy { get; set; }

        [JsonPropertyName("resolved_by")]
        public string ResolvedBy { get; set; }

        /// <summary>
        /// Unlike the other dates this one is a string, so it is passed through as given with no
        /// date parsing or formatting.
        /// </summary>
        [JsonPropertyName("responsedate")]
        public string ResponseDate { get; set; }

        [JsonPropertyName("responsestartdate")]
        public DateTimeOffset? ResponseStartDate { get; set; }

        [JsonPropertyName("reviewed_date")]
        public DateTimeOffset? ReviewedDate { get; set; }

        /// <summary>
        /// Risk description
        /// </summary>
        [JsonPropertyName("riskdescription")]
        public string RiskDescription { get; set; }

        /// <summary>
        /// Risk level (optional)
        /// </summary>
        [TicketField(-85, "frisklevel")]
        [JsonPropertyName("risklevel")]
        public int? RiskLevel { get; set; }

        [JsonPropertyName("risk_score")]
        public string RiskScore { get; set; }

        /// <summary>
        /// Service (optional)
        /// </summary>
        [TicketField(-108, "fserviceid")]
        [JsonPropertyName("service_id")]
        public int? ServiceId { get; set; }

        /// <summary>
        /// Services
        /// </summary>
        [TicketField(-63, "N/A")]
        [JsonPropertyName("services")]
        public ResourceBase[] Services { get; set; }

        [JsonPropertyName("site_id")]
        public int? SiteId { get; set; }

        [JsonPropertyName("site_name")]
        public string SiteName { get; set; }

        [JsonPropertyName("site_sla_id")]
        public int? SiteSlaId { get; set; }

        [JsonPropertyName("site_timezone")]
        public string SiteTimezone { get; set; }

        [JsonPropertyName("sla_id")]
        public int? SlaId { get; set; }

        [JsonPropertyName("sla_name")]
        public string SlaName { get; set; }

        [JsonPropertyName("slaresponseexcuse")]
        public string SlaResponseexcuse { get; set; }

        [JsonPropertyName("slaresponsestate")]
        public string SlaResponseState { get; set; }

        [JsonPropertyName("sla_start_date")]
        public DateTimeOffset? SlaStartDate { get; set; }

        [JsonPropertyName("slastate")]
        public string SlaState { get; set; }

        /// <summary>
        /// SLA times are kept as strings and copied as text, with no unit or number conversion.
        /// </summary>
        [JsonPropertyName("slatimeelapsed")]
        public string SlaTimeElapsed { get; set; }

        [JsonPropertyName("slatimeleft")]
        public string SlaTimeLeft { get; set; }

        [JsonPropertyName("slatimeremaining")]
        public string SlaTimeRemaining { get; set; }

        /// <summary>
        /// Source (optional)
        /// </summary>
        [TicketField(41, "frequestsource")]
        [JsonPropertyName("source")]
        public int? SourceId { get; set; }

        /// <summary>
        /// StartDate and TargetDate carry prefixed tag names, "FProjectStartDate" and
        /// "FOppTargetDate", while their JSON keys stay "startdate" and "targetdate".
        /// </summary>
        [TicketField(-105, "FProjectStartDate")]
        [JsonPropertyName("startdate")]
        public DateTimeOffset? StartDate { get; set; }

        [JsonPropertyName("status_id")]
        public int? StatusId { get; set; }

        // <summary>
        // Summary
        // </summary>
        [TicketField(2, "symptom")]
        [JsonPropertyName("summary")]
        public string Summary { get; set; }

        /// <summary>
        /// Supplier
        /// </summary>
        [TicketField(82, "N/A")]
        [JsonPropertyName("supplier_id")]
        public int? SupplierId { get; set; }

        [TicketField(-104, "FOppTargetDate")]
        [JsonPropertyName("targetdate")]
        public DateTimeOffset? TargetDate { get; set; }

        /// <summary>
        /// The team is held both as text in Team and as an id in TeamId; nothing here keeps the two
        /// in step.
        /// </summary>
        [JsonPropertyName("team")]
        public string Team { get; set; }

        [JsonPropertyName("team_department_id")]
        public int? TeamDepartmentId { get; set; }

        [TicketField(13, "sectio_")]
        [JsonPropertyName("team_id")]
        public int? TeamId { get; set; }

        [JsonPropertyName("teams_user_id")]
        public int? TeamsUserId { get; set; }

        /// <summary>
        /// Test plan (optional)
        /// </summary>
        [TicketField(-88, "ftestplan")]
        [JsonPropertyName("testplan")]
        public string TestPlan { get; set; }

        [JsonPropertyName("ticketage")]
        public string TicketAge { get; set; }

        [JsonPropertyName("ticket_tags")]
        public string TicketTags { get; set; }

        /// <summary>
        /// Holds just the type's name as text; the constructor copies the TicketType's Id into
        /// TicketTypeId but leaves this null.
        /// </summary>
        [JsonPropertyName("tickettype_name")]
        public string TicketType { get; set; }

        [JsonPropertyName("tickettype_id")]
        public int? TicketTypeId { get; set; }

        /// <summary>
        /// The only floating-point field, so a value such as 1.5 is written as the number 1.5, not
        /// as text like the hour fields.
        /// </summary>
        [JsonPropertyName("timetaken")]
        public double? TimeTaken { get; set; }

        [JsonPropertyName("top_level_id")]
        public int? TopLevelId { get; set; }

        [JsonPropertyName("top_level_name")]
        public string TopLevelName { get; set; }

        [TicketField(28, "urgency")]
        [JsonPropertyName("urgency")]
        public int? UrgencyId { get; set; }

        [JsonPropertyName("use")]
        public string Use { get; set; }

        [JsonPropertyName("userdepartments")]
        public string UserDepartments { get; set; }

        [JsonPropertyName("user_email")]
        public string UserEmail { get; set; }

        [JsonPropertyName("user_id")]
        public int? UserId { get; set; }

        /// <summary>
        /// "user_name" and "users_name" are distinct keys bound to UserName and UsersName, so
        /// swapping the properties sends each value under the other key.
        /// </summary>
        [JsonPropertyName("user_name")]
        public string UserName { get; set; }

        [JsonPropertyName("users_name")]
        public string UsersName { get; set; }

        [JsonPropertyName("workflow_id")]
        public int? WorkflowId { get; set; }

        /// <summary>
        /// Workflow id and name are both sent as given; neither is derived from the other here.
        /// </summary>
        [JsonPropertyName("workflow_name")]
        public string WorkflowName { get; set; }
    }
}
