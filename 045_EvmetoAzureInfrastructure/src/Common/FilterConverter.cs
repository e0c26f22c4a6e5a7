/*
 * Converts filter descriptors taken from PowerShell objects into Filter values, checked against
 * one field catalog. Each descriptor's operator is mapped by its numeric value. The InternalType
 * comes from the field whose filter name matches the descriptor. The reverse conversion maps an
 * operator back by name instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Azure.Infrastructure.Common
{
    public class FilterConverter
    {
        private readonly IEnumerable<FieldInfo> _fields;

        public FilterConverter(IEnumerable<FieldInfo> fields)
        {
            _fields = fields ?? throw new ArgumentNullException(nameof(fields));
        }

        public IEnumerable<Filter> Convert(PSObject[] psObjects)
        {
            // Null or empty input yields null rather than an empty sequence, so callers must check
            // for null.
            if (psObjects.IsNullOrEmpty()) return null;

            // Select is deferred: an unknown filter name or operator throws only when the result
            // is enumerated, not when Convert returns.
            return new FilterDescriptorParser().ParseFilters(psObjects)
                .Select(fd => new Filter(fd.Name, Convert(fd.Operator), fd.Value, GetFilterInfo(fd).InternalType));
        }

        /// <summary>
        /// Both enums give each operator the same bit, so the value carries over (the run-time enum
        /// also has other names for some values, so its names can't be matched).
        /// </summary>
        public static Filter.Operator Convert(FilterOperator opIn)
        {
            // Only a value that is itself a named member of Filter.Operator passes; a combination
            // of bits without a name of its own is rejected.
            if (!Enum.IsDefined(typeof(Filter.Operator), (int)opIn))
            {
                throw ExceptionFactory.FilterOperatorConversionEx(opIn);
            }

            return (Filter.Operator)(int)opIn;
        }

        private FieldInfo.FilterInfo GetFilterInfo(FilterDescriptor fd)
        {
            // Fields with no Filter are skipped; if two fields share a filter name, the first in
            // catalog order wins.
            var field = _fields.FirstOrDefault(f => f.Filter != null && f.Filter.Name == fd.Name);
            if (field == null) throw ExceptionFactory.UnknownFilterException(fd.Name);
            return field.Filter;
        }

        public static IntegrationModule.Discovery.FilterOperator Convert(Filter.Operator opIn)
        {
            // This direction goes by name, so each Filter.Operator name must also exist in
            // Discovery.FilterOperator.
            return opIn.ToString().ToEnum<IntegrationModule.Discovery.FilterOperator>();
        }

    }
}
