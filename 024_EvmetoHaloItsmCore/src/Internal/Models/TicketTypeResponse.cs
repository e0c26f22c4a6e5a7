/*
 * Holds one ticket type as read from JSON and maps it to the public TicketType model. Map carries
 * over only the id, name and ITIL type id, and flattens every field entry, together with its
 * group's entries, into one Fields list in order; the other flags read here are not copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class TicketTypeResponse
    {
        private List<TicketTypeFieldsResponse> _fields;

        [JsonPropertyName("allowattachments")]
        public Boolean AllowAttachments { get; set; }

        [JsonPropertyName("agentscanselect")]
        public Boolean CanAgentSelect { get; set; }

        [JsonPropertyName("cancreate")]
        public Boolean CanCreate { get; set; }

        [JsonPropertyName("default_team")]
        public string DefaultTeam { get; set; }

        [JsonPropertyName("fields")]
        public List<TicketTypeFieldsResponse> Fields
        {
            // Never null, so Map's SelectMany works when the JSON omits fields.
            get { return _fields ?? (_fields = new List<TicketTypeFieldsResponse>()); }
            set { _fields = value; }
        }

        [JsonPropertyName("id")]
        public Int32 Id { get; set; }

        [JsonPropertyName("visible")]
        public Boolean IsVisible { get; set; }

        [JsonPropertyName("itilrequesttype")]
        public Int32 ItilTicketTypeId { get; set; }

        [JsonPropertyName("name")]
        public String Name { get; set; }

        [JsonPropertyName("use")]
        public string Use { get; set; }
    }

    public static class TicketTypeResponseExtensions
    {
        public static TicketType Map(this TicketTypeResponse source)
        {
            // Example: one entry with its own field info and a group of two entries with field
            // info, plus one bare entry, yields three fields.
            return new TicketType(source.Id, source.Name)
                   {
                       ItilTicketTypeId = source.ItilTicketTypeId,
                       Fields = source.Fields.SelectMany(x => x.Map()).ToList()
                   };
        }
    }
}
