/*
 * Marks a model property as a search filter, with its display name, filter id, value type, allowed
 * comparison operators and an optional comma-separated list of permitted values;
 * ZendeskPropertyInfo fills in a missing Id and Type when it reads the attribute.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.Zendesk.Library.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class FilterAttribute : Attribute
    {
        public FilterAttribute()
        {
        }

        public FilterAttribute(string name)
        {
            Name = name;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public Type Type { get; set; }
        public FilterOperator Operators { get; set; }
        public string FilterValues { get; set; }
        /// <summary>
        /// Splits FilterValues on commas only, so spaces are not trimmed; "urgent,high,normal,low"
        /// yields four strings, and a null or empty list gives null rather than an empty sequence.
        /// </summary>
        public IEnumerable<object> Values => string.IsNullOrEmpty(FilterValues) ? null : FilterValues.Split(',');
    }

    /// <summary>
    /// Bit flags start at 1 &lt;&lt; 1, so no operator has the value 1 and zero means none; the
    /// three combined sets work out to String = 32262, Numeric = 126 and DateTime = 122, and
    /// DateTime leaves out NotEqualTo.
    /// </summary>
    [Flags]
    public enum FilterOperator
    {
        EqualTo = 1 << 1,
        NotEqualTo = 1 << 2,
        LessThan = 1 << 3,
        LessThanOrEqualTo = 1 << 4,
        GreaterThan = 1 << 5,
        GreaterThanOrEqualTo = 1 << 6,
        Before = 1 << 7,
        After = 1 << 8,
        Matches = 1 << 9,
        DoesNotMatch = 1 << 10,
        StartsWith = 1 << 11,
        EndsWith = 1 << 12,
        Contains = 1 << 13,
        DoesNotContain = 1 << 14,
        String = EqualTo | NotEqualTo | Matches | DoesNotMatch | StartsWith | EndsWith | Contains | DoesNotContain,
        Numeric = EqualTo | NotEqualTo | LessThan | LessThanOrEqualTo | GreaterThan | GreaterThanOrEqualTo,
        DateTime = EqualTo | LessThan | LessThanOrEqualTo | GreaterThan | GreaterThanOrEqualTo,
    }
}
