/*
 * Describes a field for display, filtering and sorting through a fluent builder whose methods
 * return the same instance. WithFilter and WithSort copy the current Label and Type into new
 * FilterInfo or SortInfo objects, so WithLabel and WithType must be called before them to take
 * effect. The filter-tuning methods write into Filter and so require WithFilter to have been
 * called first.
 */
using System;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class FieldInfo
    {
        public static FieldInfo Create(string name)
        {
            return new FieldInfo(name);
        }

        public FieldInfo(string name)
        {
            Name = name;
            // Label starts out equal to the name until WithLabel replaces it.
            Label = name;
            Type = null;
            Filter = null;
        }

        public FieldInfo WithLabel(string label)
        {
            Label = label;
            return this;
        }

        public FieldInfo WithType(Type type)
        {
            Type = type;
            return this;
        }

        public FieldInfo WithFilter(string name = null)
        {
            // An empty or omitted name falls back to the field's Name; calling WithFilter again
            // replaces the earlier FilterInfo and drops any operator or values set on it.
            var filterName = name.IsNullOrEmpty() ? Name : name;
            Filter = new FilterInfo(filterName) { Label = Label, Type = Type, InternalType = Type };
            return this;
        }

        public FieldInfo WithFilterOperator(Filter.Operator op)
        {
            Filter.Operator = op;
            return this;
        }

        public FieldInfo CanFilterNull(bool canFilterNull = true)
        {
            Filter.CanFilterNullValue = canFilterNull;
            return this;
        }

        public FieldInfo CanFilterEmptyString(bool canFilterEmptyString = true)
        {
            Filter.CanFilterEmptyStringValue = canFilterEmptyString;
            return this;
        }

        /// <summary>
        /// Sets both the null and the empty-string flag to the same value in one call.
        /// </summary>
        public FieldInfo CanFilterNullOrEmptyString(bool canFilterNullOrEmptyString = true)
        {
            return CanFilterNull(canFilterNullOrEmptyString)
                .CanFilterEmptyString(canFilterNullOrEmptyString);
        }

        /// <summary>
        /// Changes only InternalType; Type keeps the value copied from the field.
        /// </summary>
        public FieldInfo WithFilterType(Type type)
        {
            Filter.InternalType = type;
            return this;
        }

        public FieldInfo WithFilterValues(IEnumerable<object> values)
        {
            Filter.Values = values;
            return this;
        }

        public FieldInfo WithSort(string name = null)
        {
            var sortName = name.IsNullOrEmpty() ? Name : name;
            Sort = new SortInfo(sortName) { Label = Label };
            return this;
        }

        public string Name { get; }

        public string Label { get; private set; }

        public Type Type { get; private set; }

        public FilterInfo Filter { get; private set; }

        public SortInfo Sort { get; private set; }

        /// <summary>
        /// True once WithSort has been called.
        /// </summary>
        public bool CanSort => Sort != null;

        public class FilterInfo
        {
            public FilterInfo(string name)
            {
                Name = name;
            }

            public string Name { get; }
            public string Label { get; set; }
            public Type Type { get; set; }
            public Type InternalType { get; set; }
            public Filter.Operator Operator { get; set; }
            public IEnumerable<object> Values { get; set; }

            /// <summary>
            /// Filtering on null and on empty-string values is allowed unless explicitly turned
            /// off.
            /// </summary>
            public bool CanFilterNullValue { get; set; } = true;
            public bool CanFilterEmptyStringValue { get; set; } = true;
        }

        public class SortInfo
        {
            public SortInfo(string name)
            {
                Name = name;
            }

            public string Name { get; }
            public string Label { get; set; }
        }
    }
}
