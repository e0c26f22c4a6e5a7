using System;
using System.Collections.Generic;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// A ticket type with the fields it offers (TicketTypeResponse.Map builds it).
    /// </summary>
    [Serializable]
    public sealed class TicketType : NamedResource
    {
        private List<TicketField> _fields;

        public TicketType(int id, string name) : base(id, name)
        {
        }

        public int ItilTicketTypeId { get; set; }

        public List<TicketField> Fields { get => _fields ?? (_fields = new List<TicketField>()); set => _fields = value; }
    }
}
