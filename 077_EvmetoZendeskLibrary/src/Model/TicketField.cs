using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// A ticket field definition as read from the service. Id, Active, Required and
    /// RequiredInPortal are not nullable, so a field missing from the JSON reads as 0 or false
    /// rather than null. CustomFieldOptions stays null, not empty, when the response has no
    /// custom_field_options. Type is a plain string, so values beyond the listed ones still
    /// deserialize.
    /// </summary>
    public class TicketField
    {
        /// <summary>
        /// If true, this field is active (i.e. is displayed to agents)
        /// </summary>
        [JsonProperty("active")]
        public bool Active { get; set; }

        /// <summary>
        /// A description of the ticket field that only agents can see
        /// </summary>
        [JsonProperty("agent_description")]
        public string AgentDescription { get; set; }

        /// <summary>
        /// The description of the ticket field that end users see
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// If true, the field is editable by end users in Help Center. Only applies to fields with visible_in_portal set to true
        /// </summary>
        [JsonProperty("editable_in_portal")]
        public string EditableInPortal { get; set; }

        /// <summary>
        /// Automatically assigned when the ticket field is created
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// If true, agents must enter a value in the field to change the ticket status to solved
        /// </summary>
        [JsonProperty("required")]
        public bool Required { get; set; }

        /// <summary>
        /// If true, end users must enter a value in the field to create a request
        /// </summary>
        [JsonProperty("required_in_portal")]
        public bool RequiredInPortal { get; set; }

        /// <summary>
        /// The name of the ticket field that agents see
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Title of this ticket field for end users

        /// For default ticket forms, titleInPortal is optional
        /// For accounts with an active Custom Ticket Forms feature, titleInPortal is required and must be translated into each locale that a Help Center supports. You can do this in the Help Center
        /// </summary>
        [JsonProperty("title_in_portal")]
        public string TitleInPortal { get; set; }

        /// <summary>
        /// The type of ticket field.
        /// Possible values: "text", "textarea", "checkbox", "date", "integer", "decimal", "regexp", "multiselect", "tagger", "partialcreditcard"
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// If true, this field is visible to end users in Help Center. Only applies to fields of type "textarea" and "multiselect."
        /// </summary>
        [JsonProperty("visible_in_portal")]
        public string VisibleInPortal { get; set; }

        /// <summary>
        /// Includes values for type of dropdown or multiselect, which are ticket fields that present a list of options from which a user can choose.
        /// </summary>
        [JsonProperty("custom_field_options")]
        public IList<CustomFieldOptions> CustomFieldOptions { get; set; }
    }
}
