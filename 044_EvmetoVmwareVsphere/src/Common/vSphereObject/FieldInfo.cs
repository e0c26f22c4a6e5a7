using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    /// <summary>
    ///     Holds information about each exposed property.
    /// 
    ///     These are used to (1) generate PSObjects outputted from GET commands (and include labels in
    ///     exports), and (2) generate out drill paths for discovery
    /// </summary>
    internal class FieldInfo
    {
        /// <summary>
        /// Create a new, empty <see cref="FieldInfo"/> from a property name
        /// </summary>
        public static FieldInfo Create(string name)
        {
            return new FieldInfo(name);
        }

        /// <summary>
        /// Label defaults to the property name, so a field without WithLabel shows its raw name as
        /// the column; Type and Filter stay null until set.
        /// </summary>
        public FieldInfo(string name)
        {
            Name = name;
            Label = name;
            Type = null;
            Filter = null;
        }

        /// <summary>
        /// Returns the same instance so calls can be chained in the Fields lists.
        /// </summary>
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

        /// <summary>
        /// Snapshots the current Label and Type into the filter, so WithLabel or WithType must be
        /// called before this; InternalType starts equal to Type until WithFilterType changes it.
        /// </summary>
        public FieldInfo WithFilter(string name)
        {
            Filter = new FilterInfo(name)
            {
                Label = this.Label,
                Type = this.Type,
                InternalType = this.Type
            };

            return this;
        }

        /// <summary>
        /// Requires WithFilter to have been called first, because Filter is null until then and
        /// this would throw a NullReferenceException.
        /// </summary>
        public FieldInfo WithFilterOperator(FilterOperator op)
        {
            Filter.Operator = op;
            return this;
        }

        /// <summary>
        /// Overrides only the filter's InternalType; the filter's Type keeps the field's Type, e.g.
        /// a string field filtered as MoRef.
        /// </summary>
        public FieldInfo WithFilterType(Type type)
        {
            Filter.InternalType = type;
            return this;
        }

        /// <summary>
        /// Like the other filter setters, this needs WithFilter first; the values are stored as
        /// given, not copied.
        /// </summary>
        public FieldInfo WithFilterValues(IEnumerable<object> values)
        {
            Filter.Values = values;
            return this;
        }

        /// <summary>
        /// The object property name, e.g. "Username"
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The property column name, e.g. "User Name"
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// The property type
        /// </summary>
        public Type Type { get; private set; }

        public FilterInfo Filter  { get; private set; }
    }
}
