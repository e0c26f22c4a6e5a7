/*
 * Maps an Ivanti data type name to an output type. Strings and GUIDs become text, all numeric
 * widths one number type, dates date-time, and Boolean bool. TimeOfDay and unknown names throw
 * RunbookException.
 */
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.IntegrationPack.Ivanti.Context;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    public static class OutputDesignerExtensions
    {
        /// <summary>
        /// Exact, case-sensitive match. For example, "Byte" and "Decimal" both publish as numbers,
        /// so width and precision are not part of the output type.
        /// </summary>
        public static IOutputDesigner WithType(this IOutputDesigner output, string dataType)
        {
            switch (dataType)
            {
                case "String":
                case "Guid":
                    return output.AsString();
                case "Boolean":
                    return output.AsBool();
                case "Decimal":
                case "Double":
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                    return output.AsNumber();
                case "Date":
                case "DateTime":
                case "DateTimeOffset":
                    return output.AsDateTime();
                case "TimeOfDay":
                    throw new RunbookException($"Output data type {dataType} is not supported.");
                default:
                    throw new RunbookException($"Invalid output data type {dataType}.");
            }
        }
    }
}
