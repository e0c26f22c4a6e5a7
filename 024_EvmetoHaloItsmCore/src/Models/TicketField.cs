/*
 * Describes a ticket field through its type, label, hint, flags, optional lookup type and list of
 * allowed values, and prints as its label followed by its name.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Models
{
    [Serializable]
    public sealed class TicketField : NamedResource
    {
        [JsonConstructor]
        public TicketField(int id, string name) : base(id, name)
        {
        }

        public FieldType FieldType { get; set; }
        public string Hint { get; set; }
        public bool IsCustom { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsReadonly { get; set; }
        public bool IsSecure { get; set; }
        public bool IsVisibleForNewTicket { get; set; }
        public string Label { get; set; }
        public LookupType? LookupType { get; set; }

        private List<NamedResource> _values;

        public List<NamedResource> Values
        {
            // Creates an empty list on first read, so callers can add to it without a null check;
            // assigning null makes the next read create a fresh one.
            get => _values ?? (_values = new List<NamedResource>());
            set => _values = value;
        }

        public override string ToString()
        {
            return $"{Label} ({Name})";
        }
    }
}
