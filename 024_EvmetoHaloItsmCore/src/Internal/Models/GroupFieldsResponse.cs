/*
 * Wraps a single TicketField model value, bound to the JSON key "fieldinfo".
 */
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class GroupFieldsResponse
    {
        [JsonPropertyName("fieldinfo")]
        public TicketField FieldInfo { get; set; }
    }
}
