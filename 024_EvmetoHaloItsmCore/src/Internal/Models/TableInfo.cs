/*
 * Holds a named table resource and the ticket fields read from its JSON "fields" property.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    [Serializable]
    public sealed class TableInfo: NamedResource
    {
        private List<TicketField>? _fields;

        [JsonConstructor]
        public TableInfo(int id, string name): base(id, name)
        {
        }

        [JsonPropertyName("fields")]
        public List<TicketField> Fields { get => _fields ??= new(); set => _fields = value; }
    }
}
