using Evmeto.HaloItsm.Core.Discovery;
using Evmeto.HaloItsm.Core.Internal;
using Evmeto.HaloItsm.Core.Internal.Models;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// FieldMappingAttribute holds only a service desk field ID; the Ticket properties below use
    /// TicketField instead.
    /// </summary>
    public sealed class FieldMappingAttribute : Attribute
    {
        /// <summary>
        /// The ID is stored as given and is not checked.
        /// </summary>
        public FieldMappingAttribute(int fieldId)
        {
            // FieldId has a public setter, so it can be changed after construction.
            FieldId = fieldId;
        }

        /// <summary>
        /// The value is a plain int with no range limits, so negative IDs are allowed.
        /// </summary>
        public int FieldId { get; set; }
    }

    /// <summary>
    /// A ticket record deserialized from the service desk API; each JSON name is set per property,
    /// and SmartOutput marks which values are exposed as outputs.
    /// </summary>
    [Serializable]
    public sealed class Ticket : ResourceBase
    {
        /// <summary>
        /// System.Text.Json binds the "id" value to this constructor parameter, which is then
        /// passed to ResourceBase.
        /// </summary>
        [JsonConstructor]
        public Ticket(int id) : base(id) { }

        /// <summary>
        /// Gets or sets the agent id.
        /// </summary>
        /// <value>The agent id.</value>
        [JsonPropertyName("agent_id")]
        [SmartOutput()]
        public int? AgentId { get; set; }

        /// <summary>
        /// Gets or sets the assets.
        /// </summary>
        /// <value>The assets.</value>
        [JsonPropertyName("assets")]
        [SmartOutput()]
        public List<Asset> Assets
        {
            // The getter creates an empty list on first read, so callers never get null even when
            // "assets" is missing or null in the JSON.
            get { return _assets ?? (_assets = new List<Asset>()); }
            // A null assigned here, including from the JSON, is replaced with an empty list on the
            // next read.
            set { _assets = value; }
        }

        /// <summary>
        /// Gets or sets the number of attachments
        /// </summary>
        /// <value>The number of attachments.</value>
        [JsonPropertyName("attachment_count")]
        [SmartOutput()]
        public int? AttachmentCount { get; set; }

        /// <summary>
        /// Gets or sets the backout plan.
        /// </summary>
        /// <value>The backout plan.</value>
        [SmartOutput()]
        [JsonPropertyName("backoutplan")]
        public string BackoutPlan { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        [TicketField(5, "category2")]
        [JsonPropertyName("category_1")]
        [SmartOutput()]
        public string Category1 { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        [TicketField(6, "category3")]
        [JsonPropertyName("category_2")]
        [SmartOutput()]
        public string Category2 { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        [TicketField(9, "category5")]
        [JsonPropertyName("category_3")]
        [SmartOutput()]
        public string Category3 { get; set; }

        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        /// <value>The client id.</value>
        [JsonPropertyName("client_id")]
        [SmartOutput()]
        public int? ClientId { get; set; }

        /// <summary>
        /// ClientName is one of the few properties marked orderable, along with the date, team and
        /// site name fields.
        /// </summary>
        [JsonPropertyName("client_name")]
        [SmartOutput(IsOrderable = true)]
        public string ClientName { get; set; }
        /// <summary>
        /// Gets or sets the closure note.
        /// </summary>
        /// <value>The closure note.</value>
        [SmartOutput()]
        [JsonPropertyName("closure_note")]
        public string ClosureNote { get; set; }

        /// <summary>
        /// Gets or sets the communication plan.
        /// </summary>
        /// <value>The communication plan.</value>
        [SmartOutput()]
        [JsonPropertyName("communicationplan")]
        public string CommunicationPlan { get; set; }

        /// <summary>
        /// Gets or sets the cost of this ticket.
        /// </summary>
        /// <value>The cost.</value>
        [JsonPropertyName("cost")]
        [SmartOutput()]
        public double? Cost { get; set; }

        /// <summary>
        /// Gets or sets the custom fields.
        /// </summary>
        /// <value>The custom fields.</value>
        [JsonPropertyName("customfields")]
        public List<CustomFieldValue> CustomFields
        {
            // The list is created on first read, so a ticket with no "customfields" in the payload
            // still returns an empty list.
            get { return _customFields ?? (_customFields = new List<CustomFieldValue>()); }
            // Setting null clears the list, and the next get replaces it with a new empty one.
            set { _customFields = value; }
        }

        /// <summary>
        /// Gets or sets the date assigned
        /// </summary>
        /// <value>The date the ticket was allocated to a support analyst.</value>
        [JsonPropertyName("dateassigned")]
        [SmartOutput(IsOrderable = true)]
        public DateTimeOffset? DateAssigned { get; set; }


        /// <summary>
        /// Gets or sets the date the ticket was resolved
        /// </summary>
        /// <value>The date closed.</value>
        [JsonPropertyName("dateclosed")]
        [SmartOutput(IsOrderable = true)]
        public DateTimeOffset? DateClosed { get; set; }

        /// <summary>
        /// Gets or sets the date reported
        /// </summary>
        /// <value>The date the incident is reported.</value>
        [JsonPropertyName("dateoccurred")]
        [SmartOutput(IsOrderable = true)]
        public DateTimeOffset? DateReported { get; set; }

        /// <summary>
        /// Gets or sets the department id.
        /// </summary>
        /// <value>The department id.</value>
        [JsonPropertyName("department_id")]
        [SmartOutput()]
        public int? DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        /// <value>The details.</value>
        [JsonPropertyName("details")]
        [SmartOutput]
        [TicketField(3, "symptom2")]
        public string Details { get; set; }

        /// <summary>
        /// Gets or sets the due (deadline) date; the date by which work on the ticket is planned to be completed.
        /// </summary>
        [JsonPropertyName("deadlinedate")]
        [SmartOutput]
        public DateTimeOffset? DueDate { get; set; }

        /// <summary>
        /// Gets or sets the estimate.
        /// </summary>
        /// <value>The estimate.</value>
        [SmartOutput()]
        [JsonPropertyName("estimate")]
        public double? Estimate { get; set; }

        /// <summary>
        /// EstimateDays is read from "estimatedays" separately from Estimate; the two values are
        /// not linked here.
        /// </summary>
        [JsonPropertyName("estimatedays")]
        [SmartOutput()]
        public double? EstimateDays { get; set; }

        /// <summary>
        /// Gets or sets the follow up date.
        /// </summary>
        /// <value>The follow up date.</value>
        [SmartOutput()]
        [JsonPropertyName("followupdate")]
        public DateTimeOffset? FollowupDate { get; set; }

        /// <summary>
        /// Gets or sets the impact.
        /// </summary>
        /// <value>The impact.</value>
        [JsonPropertyName("impact")]
        [SmartOutput()]
        [TicketField(27, "impact")]
        public int? Impact { get; set; }

        /// <summary>
        /// Gets or sets the impact.
        /// </summary>
        /// <value>The impact.</value>
        [JsonPropertyName("impactlevel")]
        [SmartOutput()]
        [TicketField(-84, "N/A")]
        public int? ImpactLevel { get; set; }

        /// <summary>
        /// Gets or sets the impact description.
        /// </summary>
        /// <value>The impact description.</value>
        [SmartOutput()]
        [JsonPropertyName("impactdescription")]
        public string ImpactDescription { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ticket has been closed.
        /// </summary>
        [JsonPropertyName("hasbeenclosed")]
        [SmartOutput()]
        public bool IsClosed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this incident is flagged.
        /// </summary>
        /// <value>
        /// <c>true</c> if flagged; otherwise, <c>false</c>.
        /// </value>
        [JsonPropertyName("flagged")]
        [SmartOutput()]
        public bool IsFlagged { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ticket is inactive.
        /// </summary>
        [JsonPropertyName("inactive")]
        [SmartOutput()]
        public bool IsInactive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ticket has been read.
        /// </summary>
        [JsonPropertyName("read")]
        [SmartOutput()]
        public bool IsRead { get; set; }

        /// <summary>
        /// Gets or sets the ITIL ticket type id.
        /// </summary>
        /// <value>The ITIL ticket type id.</value>
        [JsonPropertyName("itil_requesttype_id")]
        [SmartOutput()]
        public int? ItilTicketTypeId { get; set; }

        /// <summary>
        /// The last action date comes from "lastactiondate" and stays null when absent.
        /// </summary>
        [JsonPropertyName("lastactiondate")]
        [SmartOutput()]
        public DateTimeOffset? LastActionDate { get; set; }

        /// <summary>
        /// The last incoming email date comes from "lastincomingemail" and stays null when absent.
        /// </summary>
        [JsonPropertyName("lastincomingemail")]
        [SmartOutput()]
        public DateTimeOffset? LastIncomingEmailDate { get; set; }

        /// <summary>
        /// Gets or sets the date last modified.
        /// </summary>
        /// <value>The date last modified.</value>
        [JsonPropertyName("last_update")]
        [SmartOutput(IsOrderable = true)]
        public DateTimeOffset? LastModified { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ticket is on hold.
        /// </summary>
        [JsonPropertyName("onhold")]
        [SmartOutput()]
        public bool OnHold { get; set; }

        /// <summary>
        /// Gets or sets the organisation id.
        /// </summary>
        /// <value>The organisation id.</value>
        [JsonPropertyName("organisation_id")]
        [SmartOutput()]
        public int? OrganisationId { get; set; }

        /// <summary>
        /// Gets or sets the planned end date.
        /// </summary>
        /// <value>The planned end date.</value>
        [SmartOutput()]
        [JsonPropertyName("planneddateend")]
        public DateTimeOffset? PlannedEndDate { get; set; }

        /// <summary>
        /// Gets or sets the planned start date.
        /// </summary>
        /// <value>The planned start date.</value>
        [SmartOutput()]
        [JsonPropertyName("planneddate")]
        public DateTimeOffset? PlannedStartDate { get; set; }

        /// <summary>
        /// Gets or sets the primary service name.
        /// </summary>
        /// <value>The primary service name.</value>
        [SmartOutput()]
        [TicketField(-108, "fserviceid")]
        [JsonPropertyName("primary_service_name")]
        public string PrimaryServiceName { get; set; }

        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        /// <value>The priority.</value>
        [JsonPropertyName("priority")]
        [SmartOutput()]
        public Priority Priority { get; set; }

        /// <summary>
        /// Gets or sets the priority id.
        /// </summary>
        /// <value>The priority id.</value>
        [JsonPropertyName("priority_id")]
        [SmartOutput()]
        public int PriorityId { get; set; }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        /// <value>The product id.</value>
        [JsonPropertyName("product_id")]
        [SmartOutput()]
        public int? ProductId { get; set; }

        /// <summary>
        /// Gets or sets the resolution target date.
        /// </summary>
        /// <value>The resolution target date.</value>
        [JsonPropertyName("fixbydate")]
        [SmartOutput()]
        public DateTimeOffset? ResolutionTarget { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ticket has been reviewed.
        /// </summary>
        [JsonPropertyName("reviewed")]
        [SmartOutput()]
        public bool Reviewed { get; set; }

        /// <summary>
        /// Gets or sets the risk description.
        /// </summary>
        /// <value>The risk description.</value>
        [SmartOutput()]
        [JsonPropertyName("riskdescription")]
        public string RiskDescription { get; set; }

        /// <summary>
        /// Gets or sets the risk level.
        /// </summary>
        /// <value>The risk level.</value>
        [JsonPropertyName("risklevel")]
        [SmartOutput()]
        [TicketField(-85, "frisklevel")]
        public int? RiskLevel { get; set; }

        /// <summary>
        /// Gets or sets the services.
        /// </summary>
        /// <value>The services.</value>
        [JsonPropertyName("services")]
        [SmartOutput()]
        public List<Service> Services
        {
            // The list is created on first read, the same way as Assets and CustomFields.
            get { return _services ?? (_services = new List<Service>()); }
            // A null assigned here is replaced with an empty list on the next read.
            set { _services = value; }
        }
        /// <summary>
        /// SiteName is orderable and is read from "site_name", separate from SiteId.
        /// </summary>
        [SmartOutput(IsOrderable = true)]
        [JsonPropertyName("site_name")]
        public string SiteName { get; set; }
        /// <summary>
        /// Gets or sets the site id.
        /// </summary>
        /// <value>The site id.</value>
        [JsonPropertyName("site_id")]
        [SmartOutput()]
        public int? SiteId { get; set; }

        /// <summary>
        /// Gets or sets the sla id.
        /// </summary>
        /// <value>The sla id.</value>
        [JsonPropertyName("sla_id")]
        [SmartOutput()]
        public int? SlaId { get; set; }

        /// <summary>
        /// Gets or sets the SLA name
        /// </summary>
        [JsonPropertyName("sla_name")]
        [SmartOutput()]
        public string SlaName { get; set; }


        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        [SmartOutput()]
        [TicketField(41, "frequestsource")]
        [JsonPropertyName("source")]
        public int? Source { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>The start date.</value>
        [SmartOutput()]
        [JsonPropertyName("startdate")]
        public DateTimeOffset? StartDate { get; set; }

        /// <summary>
        /// Gets or sets the status id.
        /// </summary>
        /// <value>The status id.</value>
        [JsonPropertyName("status_id")]
        [SmartOutput()]
        public int StatusId { get; set; }

        /// <summary>
        /// Gets or sets the summary.
        /// </summary>
        /// <value>The summary.</value>
        [SmartOutput()]
        [TicketField(2, "symptom")]
        [JsonPropertyName("summary")]
        public string Summary { get; set; }

        /// <summary>
        /// Gets or sets the target date.
        /// </summary>
        /// <value>The target date.</value>
        /// <remarks>
        /// This is the date that SLAs are based on
        /// </remarks>
        [JsonPropertyName("targetdate")]
        [SmartOutput()]
        public DateTimeOffset? TargetDate { get; set; }

        /// <summary>
        /// Gets or sets the team id.
        /// </summary>
        /// <value>The team id.</value>
        [JsonPropertyName("team_id")]
        [SmartOutput()]
        public int? TeamId { get; set; }

        /// <summary>
        /// Gets the name of the team assigned to this ticket.
        /// </summary>
        [JsonPropertyName("team")]
        [SmartOutput(IsOrderable = true)]
        public string TeamName { get; set; }

        /// <summary>
        /// Gets the team department id.
        /// </summary>
        [JsonPropertyName("team_department_id")]
        [SmartOutput()]
        private int? TeamDepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the test plan.
        /// </summary>
        /// <value>The test plan.</value>
        [SmartOutput()]
        [JsonPropertyName("testplan")]
        public string TestPlan { get; set; }

        /// <summary>
        /// Gets or sets the ticket type.
        /// </summary>
        /// <value>The ticket type.</value>
        [JsonIgnore]
        [SmartOutput()]
        public TicketType TicketType
        {
            // The type is resolved on first read from the nested "tickettype" payload and then
            // cached, so later reads skip mapping.
            get
            {
                // If nothing was set and the payload had no "tickettype", this returns null, and
                // it maps again on each read until a value is present.
                return _ticketType ?? (_ticketType = _ticketTypeResponse?.Map());
            }

            // A value set here takes precedence over the payload; setting null makes the next read
            // map from the payload again.
            set { _ticketType = value; }
        }

        /// <summary>
        /// The ticket type id
        /// </summary>
        [JsonPropertyName("tickettype_id")]
        [SmartOutput()]
        public int TicketTypeId { get; set; }
        /// <summary>
        /// JsonInclude lets the serializer fill this private field from "tickettype"; TicketType is
        /// JsonIgnore and is built from it instead.
        /// </summary>
        [JsonInclude]
        [JsonPropertyName("tickettype")]
        private TicketTypeResponse _ticketTypeResponse;
        /// <summary>
        /// Gets or sets the urgency.
        /// </summary>
        /// <value>The urgency.</value>
        [JsonPropertyName("urgency")]
        [SmartOutput()]
        public int? Urgency { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        [SmartOutput()]
        [JsonPropertyName("user_name")]
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the change information for Form Builder tickets
        /// </summary>
        [SmartOutput()]
        [JsonPropertyName("changeinformation_html")]
        public string ChangeInformationHtml { get; set; }

        /// <summary>
        /// The fields behind the lazily created lists stay null until first read or set, so outside
        /// the getters they must be null-checked.
        /// </summary>
        private List<CustomFieldValue> _customFields;
        private List<Service> _services;
        private List<Asset> _assets;
        /// <summary>
        /// This cached mapped type is filled by the TicketType getter or setter.
        /// </summary>
        private TicketType _ticketType;
    }
}
