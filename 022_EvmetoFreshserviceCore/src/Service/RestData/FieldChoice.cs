/*
 * One selectable value of a field. Its NestedOptions hold sub-choices of the same type, so options
 * can form a tree.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    public class FieldChoice
    {
        public long Id { get; set; }
        public int DisplayId { get; set; }
        public string Value { get; set; }
        public List<FieldChoice> NestedOptions { get; set; }
    }
}
