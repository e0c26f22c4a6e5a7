/*
 * Decides from a discovered field's type whether it can be filtered on and which group of filter
 * operators it gets. IsFilteringSupported rejects a fixed list of type names. ListFilterOperators
 * maps the field's .NET data type to FilterOperator.Numeric, String or Default.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationModule.Discovery;
using System;

namespace Evmeto.ServiceNow.Extensions
{
    public static class DiscoveryExtensions
    {
        public static bool IsFilteringSupported(this FieldInfo fieldInfo)
        {
            // Matching is on the exact type name, so any name not listed, including one never seen
            // before, counts as filterable.
            switch (fieldInfo.FieldType.Name)
            {
                case "user_image":
                case "collection":
                case "compressed":
                case "field_list":
                case "glide_list":
                case "video":
                case "catalog_preview":
                case "journal_list":
                case "replication_payload":
                case "slushbucket":
                    return false;
                default:
                    return true;
            }
        }

        public static FilterOperator ListFilterOperators(this FieldInfo fieldInfo)
        {
            Type valueType = fieldInfo.FieldType.DataType;

            // Type.GetTypeCode returns Object for TimeSpan, so without this check such fields
            // would drop to Default in the switch below.
            if (valueType == typeof(TimeSpan) ||
                valueType == typeof(GlideTime) ||
                valueType == typeof(GlideDuration))
            {
                return FilterOperator.Numeric;
            }

            // A null DataType gives TypeCode.Empty and therefore Default, the same group as
            // Boolean, Char and Object.
            switch (Type.GetTypeCode(valueType))
            {
                case TypeCode.Boolean:
                    return FilterOperator.Default;
                case TypeCode.String:
                    return FilterOperator.String;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                case TypeCode.DateTime:
                    return FilterOperator.Numeric;
                default:
                    return FilterOperator.Default;
            }
        }
    }
}
