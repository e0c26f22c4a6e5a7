/*
 * Maps an Ivanti field's data type name onto a filter kind, so designers can type each filter from
 * metadata in one call. TimeOfDay and unknown types throw RunbookException, which ends the design
 * pass.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.IntegrationPack.Ivanti.Context;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    public static class FilterDesignerExtensions
    {
        /// <summary>
        /// Matching is exact and case-sensitive. For example, a field with DataType "Guid" and IsId
        /// true becomes an ID filter, "Int64" becomes numeric, and "string" in lower case falls to
        /// the default and throws.
        /// </summary>
        public static IFilterDesigner WithType(this IFilterDesigner filter, Field field)
        {
            switch (field.DataType)
            {
                case "String":
                case "Guid":
                    if (field.IsId)
                    {
                        return filter.AsId();
                    }
                    return filter.AsString();
                case "Boolean":
                    return filter.AsBoolean();
                case "Decimal":
                case "Double":
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                    return filter.AsNumeric();
                case "Date":
                case "DateTime":
                case "DateTimeOffset":
                    return filter.AsDateTime();
                case "TimeOfDay":
                    throw new RunbookException($"Filter data type {field.DataType} is not supported.");
                default:
                    throw new RunbookException($"Invalid filter data type {field.DataType}.");
            }
        }
    }
}
