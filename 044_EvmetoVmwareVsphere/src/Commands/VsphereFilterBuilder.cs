/*
 * Turns user-supplied filter objects into a NameValueCollection of vSphere filter strings keyed by
 * filter name. Build parses the objects with FilterDescriptorParser, then for each descriptor maps
 * the operator, looks up the internal type among the fields whose Filter has a matching name, and
 * rejects repeated names. Unknown names, unsupported operators and duplicates throw, so the caller
 * gets either the complete collection or an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Common.vSphereObject;
using Evmeto.Vmware.Vsphere.Exceptions;

namespace Evmeto.Vmware.Vsphere.Commands
{
    internal class VsphereFilterBuilder
    {
        /// <summary>
        /// May be null. This is only detected in GetFilterInfo, so a null list fails only when at
        /// least one filter is given.
        /// </summary>
        private readonly IEnumerable<FieldInfo> _fields;
        private readonly PSObject[] _filters;

        public VsphereFilterBuilder(IEnumerable<FieldInfo> fields, PSObject[] filters)
        {
            _fields = fields;
            _filters = filters;
        }

        public NameValueCollection Build()
        {
            // When IsNullOrEmpty reports no filters, the result is null rather than an empty
            // collection, and the field list is never checked.
            if (_filters.IsNullOrEmpty())
            {
                return null;
            }

            var filterDescriptorParser = new FilterDescriptorParser();
            var filterDescriptors = filterDescriptorParser.ParseFilters(_filters);

            var vsphereFilters = new NameValueCollection();

            foreach (var filterDescriptor in filterDescriptors)
            {
                // The filter is created before the duplicate check, so an unknown name or
                // unsupported operator throws before a repeated name would be reported.
                Filter vsphereFilter = CreateVsphereFilter(filterDescriptor);

                ValidateFilter(filterDescriptor, vsphereFilters);
                // Stores the result of Filter's explicit string conversion under the descriptor
                // name.
                vsphereFilters.Add(filterDescriptor.Name, (string)vsphereFilter);
            }

            return vsphereFilters;
        }

        /// <summary>
        /// Scans the keys added so far. For example, with two filters named "Name", the second one
        /// throws DuplicateFilterKey.
        /// </summary>
        private static void ValidateFilter(FilterDescriptor fd, NameObjectCollectionBase vSphereFilters)
        {
            foreach (var key in vSphereFilters.Keys)
            {
                if ((string)key != fd.Name)
                {
                    continue;
                }
                throw ExceptionFactory.DuplicateFilterKey(fd.Name);
            }
        }

        private Filter CreateVsphereFilter(FilterDescriptor fd)
        {
            Filter.Operator filterOperator = GetFilterOperator(fd);

            FilterInfo filterInfo = GetFilterInfo(fd);
            return new Filter(fd.Name, filterOperator, fd.Value, filterInfo.InternalType);
        }

        private FilterInfo GetFilterInfo(FilterDescriptor filter)
        {
            if (_fields == null)
            {
                throw new ArgumentException("Fields must be provided");
            }

            // Only fields that carry a Filter take part, and the first field whose filter name
            // matches wins.
            FieldInfo fieldInfo = _fields.FirstOrDefault(f => f.Filter != null && f.Filter.Name == filter.Name);

            if (fieldInfo == null)
            {
                throw new ArgumentException("Unknown filter " + filter.Name);
            }

            return fieldInfo.Filter;
        }

        /// <summary>
        /// Only three operators are mapped: EqualTo to Eq, NotEqualTo to NotEq and Contains to
        /// Matches. Every other operator throws ArgumentException.
        /// </summary>
        private static Filter.Operator GetFilterOperator(FilterDescriptor fd)
        {
            switch (fd.Operator)
            {
                case FilterOperator.EqualTo:
                    return Filter.Operator.Eq;
                case FilterOperator.NotEqualTo:
                    return Filter.Operator.NotEq;
                case FilterOperator.Contains:
                    return Filter.Operator.Matches;
                default:
                    throw new ArgumentException(string.Format("Unsupported filter operator {0}", fd.Operator));
            }
        }
    }
}
