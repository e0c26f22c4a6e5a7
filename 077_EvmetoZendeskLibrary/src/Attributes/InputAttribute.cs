/*
 * Marks a model property as a user-settable input, with name, id, type, mandatory flag, allowed
 * values, and whether it applies when creating or updating a record.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.Zendesk.Library.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class InputAttribute : Attribute
    {
        public InputAttribute()
        { }

        public InputAttribute(string name)
        {
            Name = name;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public Type Type { get; set; }
        public bool IsMandatory { get; set; }
        public string InputValues { get; set; }
        public IEnumerable<object> Values => string.IsNullOrEmpty(InputValues) ? null : InputValues.Split(',');
        /// <summary>
        /// Both flags default to true, so a property only drops out of create or update when
        /// CanCreate = false or CanUpdate = false is set explicitly.
        /// </summary>
        public bool CanCreate { get; set; } = true;
        public bool CanUpdate { get; set; } = true;
    }
}
