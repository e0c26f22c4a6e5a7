/*
 * Turns the filters a user passes as PowerShell objects into service Filter objects, checked
 * against a fixed set of field descriptions. Each parsed descriptor is matched to the field whose
 * filter name equals its name. Its operator is carried over by numeric value, and its value is
 * checked against that field's null and empty-string rules. A Filter is then built with the
 * field's internal type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Monitor.Exceptions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using FieldInfo = Evmeto.Azure.Infrastructure.Integration.Data.FieldInfo;

namespace Evmeto.Azure.Monitor.Common
{
    public class FilterConverter
    {
        private readonly IEnumerable<FieldInfo> _fields;

        public FilterConverter(IEnumerable<FieldInfo> fields)
        {
            _fields = fields ?? throw new ArgumentNullException(nameof(fields));
        }

        public IEnumerable<Filter> Convert(PSObject[] psFilters)
        {
            if (psFilters.IsNullOrEmpty())
            {
                // Null, not an empty sequence, signals that no filters were given.
                return null;
            }
            FilterDescriptorParserBase parser = new FilterDescriptorParser();
            var filterDescriptors = parser.ParseFilters(psFilters);
            // Select is lazy: parsing happens here, but unknown names, bad operators and bad
            // values only throw when the caller enumerates the result.
            return filterDescriptors
                .Select(CreateFilter);
        }

        private Filter CreateFilter(FilterDescriptor fd)
        {
            var filterInfo = GetFilterInfo(fd);
            var name = fd.Name;
            var op = Convert(fd.Operator);
            var value = GetFilterValue(fd, filterInfo);
            return new Filter(name, op, value, filterInfo.InternalType);
        }

        private static object GetFilterValue(FilterDescriptor fd, FieldInfo.FilterInfo filterInfo)
        {
            var value = fd.Value;
            if (value == null && !filterInfo.CanFilterNullValue)
            {
                throw ExceptionFactory.InvalidFilterValueNull(filterInfo.Name);
            }
            var stringValue = value as string;
            // Only the exact empty string is tested; a value such as " " or any non-string value
            // passes.
            if (stringValue != null && stringValue == string.Empty && !filterInfo.CanFilterEmptyStringValue)
            {
                throw ExceptionFactory.InvalidFilterValueEmptyString(filterInfo.Name);
            }
            return value;
        }

        private static Filter.Operator Convert(FilterOperator opIn)
        {
            // Both enums give each operator the same bit, so the value carries over (the run-time enum
            // also has other names for some values, so its names can't be matched).
            if (!Enum.IsDefined(typeof(Filter.Operator), (int)opIn))
            {
                throw ExceptionFactory.FilterOperatorConversionEx(opIn);
            }
            return (Filter.Operator)(int)opIn;
        }

        private FieldInfo.FilterInfo GetFilterInfo(FilterDescriptor fd)
        {
            // The first field whose filter name equals the descriptor's name wins; fields without
            // a filter are skipped.
            var field = _fields.FirstOrDefault(f => f.Filter != null && f.Filter.Name == fd.Name);
            if (field == null)
            {
                throw ExceptionFactory.UnknownFilterException(fd.Name);
            }
            return field.Filter;
        }

        public static Evmeto.IntegrationModule.Discovery.FilterOperator Convert(Filter.Operator opIn)
        {
            // This direction maps by name through ToString, so it depends on each Filter.Operator
            // name also existing in the discovery enum.
            return opIn.ToString().ToEnum<Evmeto.IntegrationModule.Discovery.FilterOperator>();
        }
    }
}
