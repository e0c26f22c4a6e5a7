using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    /// <summary>
    ///     Holds information about each filterable property.
    /// </summary>
    internal class FilterInfo
    {
        /// <summary>
        /// Only Name is fixed at construction; the other properties are filled by
        /// FieldInfo.WithFilter and its follow-on setters.
        /// </summary>
        public FilterInfo(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name used to filter the query, e.g. Summary.Config.Uuid
        /// </summary>
        public string Name { get; }     

        /// <summary>
        /// The property column name, e.g. "Foo Bar SAM Account Name"
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The filter type, e.g. Guid
        /// </summary>
        public Type Type { get; set; }

        /// <summary>
        /// The property type, e.g. fooBarGuid
        /// </summary>
        public Type InternalType { get; set; }

        /// <summary>
        /// The filter operator, e.g. Equals
        /// </summary>
        public FilterOperator Operator { get; set; }

        /// <summary>
        /// The filter values
        /// </summary>
        public IEnumerable<object> Values { get; set; }
    }
}
