/*
 * One level of a nested field: its names and labels, including a separate portal label, its depth
 * in Level, a description, timestamps, and a FieldId linking it to a field.
 */
using System;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    public class NestedField
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string LabelInPortal { get; set; }
        public int Level { get; set; }
        public string Description { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public long FieldId { get; set; }
    }
}
