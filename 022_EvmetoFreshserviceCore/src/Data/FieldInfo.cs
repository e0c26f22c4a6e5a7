/*
 * Describes one field for mapping between caller data and the service: its API name, display
 * label, value type, which operations allow it, and an optional choice tree, plus the links that
 * let a child field take its choices from a parent field.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Data
{
    public class FieldInfo
    {
        public string Name { get; set; }
        public Type Type { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public bool CanCreate { get; set; }
        public bool CanUpdate { get; set; }
        public bool CanGet { get; set; }
        public bool Required { get; set; }
        public IList<Choice> Choices { get; set; }
        public bool IsCustom { get; set; }
        public string ChoicesField { get; set; }
        public bool IsChildField { get; set; }
        public string ParentName { get; set; }
        public int? Level { get; set; }
        /// <summary>
        /// When true, choice values hold option ids, and OutputMapper maps read values back to
        /// choice names.
        /// </summary>
        public bool MapToId { get; set; }
    }
}
