/*
 * Marks a model property as a readable output, with display name, type and id; a missing Id or
 * Type is filled in by ZendeskPropertyInfo.
 */
using System;

namespace Evmeto.Zendesk.Library.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class OutputAttribute : Attribute
    {
        public OutputAttribute()
        {
        }

        public OutputAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public Type Type { get; set; }
        public string Id { get; set; }
    }
}
