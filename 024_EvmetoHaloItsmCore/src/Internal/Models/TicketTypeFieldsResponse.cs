/*
 * Reads the per-field layout of a ticket type from JSON and turns it into TicketField models. Each
 * TicketTypeFieldsResponse entry may carry its own field info and may point to a group, whose
 * entries Map flattens after it. For every field produced, the technew option decides visibility
 * and read-only state, and together with the group visibility conditions decides whether the field
 * is mandatory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class GroupsResponse
    {
        private List<TicketTypeFieldsResponse> _fields;

        [JsonPropertyName("fields")]
        public List<TicketTypeFieldsResponse> Fields
        {
            // Created on first read and kept, so Map can loop over a group's fields without a null
            // check even when the JSON omits or nulls the list.
            get { return _fields ?? (_fields = new List<TicketTypeFieldsResponse>()); }
            set { _fields = value; }
        }

        [JsonPropertyName("id")]
        public Int32 Id { get; set; }

        [JsonPropertyName("name")]
        public String Name { get; set; }
    }

    public sealed class TicketTypeFieldsResponse
    {
        /// <summary>
        /// An absent value reads as 0, which is NotVisible, so such a field is hidden on new
        /// tickets.
        /// </summary>
        [JsonPropertyName("technew")]
        public NewTicketFieldOptions NewTicketFieldOptions { get; set; }

        [JsonPropertyName("fieldinfo")]
        public TicketFieldResponse FieldInfo { get; set; }

        [JsonPropertyName("group")]
        public GroupsResponse? Group { get; set; }

        [JsonPropertyName("id")]
        public Int32 Id { get; set; }

        [JsonPropertyName("usage")]
        public Int32 Usage { get; set; }

        [JsonPropertyName("table_info")]
        public TableInfo TableInfo { get; set; }

        [JsonPropertyName("group_visibility_conditions")]
        public List<GroupVisibilityConditionsResponse>? Conditions { get; set; }

        public override string ToString()
        {
            return Id.ToString();
        }
    }

    public sealed class GroupVisibilityConditionsResponse
    {
        public int Id { get; set; }
    }

    public static class TicketTypeFieldsResponseExtension
    {
        public static bool IsMandatory(this TicketTypeFieldsResponse source)
        {
            // Mandatory only when the option is Mandatory and there are no visibility conditions;
            // a null and an empty list both count as none. Example: option 3 with one condition
            // gives false, since the field may be hidden.
            return source.Conditions?.Any() != true &&
                   source.NewTicketFieldOptions == NewTicketFieldOptions.Mandatory;
        }

        /// <summary>
        /// Lazily yields the entry's own field first, if it has field info, then one field per
        /// group entry with field info; a group entry's own Group link is not followed, so nesting
        /// stops at one level.
        /// </summary>
        public static IEnumerable<TicketField> Map(this TicketTypeFieldsResponse source)
        {
            if (source.FieldInfo != null)
            {
                TicketField field = source.FieldInfo.Map();
                // Optional, WarnIfEmpty, Mandatory and Readonly all leave the field visible; only
                // NotVisible hides it.
                field.IsVisibleForNewTicket = source.NewTicketFieldOptions != NewTicketFieldOptions.NotVisible;
                field.IsReadonly = source.NewTicketFieldOptions == NewTicketFieldOptions.Readonly;
                field.IsMandatory = source.IsMandatory();
                yield return field;
            }

            if (source.Group == null)
            {
                yield break;
            }

            foreach (var item in source.Group.Fields)
            {
                // A group field without FieldInfo is skipped, like the top-level entry.
                if (item.FieldInfo == null)
                {
                    continue;
                }

                TicketField field = item.FieldInfo.Map();
                field.IsVisibleForNewTicket = item.NewTicketFieldOptions != NewTicketFieldOptions.NotVisible;
                field.IsReadonly = item.NewTicketFieldOptions == NewTicketFieldOptions.Readonly;
                field.IsMandatory = item.IsMandatory();
                yield return field;
            }
        }
    }

    public enum NewTicketFieldOptions
    {
        NotVisible = 0,
        Optional = 1,
        WarnIfEmpty = 2,
        Mandatory = 3,
        Readonly = 4
    }
}
