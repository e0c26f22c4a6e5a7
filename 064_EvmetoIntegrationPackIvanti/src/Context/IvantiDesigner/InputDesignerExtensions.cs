/*
 * Maps an Ivanti data type name to a typed input. Each numeric width stays distinct, and booleans
 * and dates get a browser. TimeOfDay and unrecognised names throw RunbookException.
 */
using Evmeto.IntegrationPack.Common.Data;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{   
    public static class InputDesignerExtensions
    {
        /// <summary>
        /// Unlike the filter and output mappings, numbers are not merged: "Int16" gives an Int16
        /// input and "Decimal" a decimal one. "Guid" is entered as a string, and matching is
        /// case-sensitive.
        /// </summary>
        public static IInputDesigner WithType(this IInputDesigner input, string dataType)
        {
            switch (dataType)
            {
                case "String":
                case "Guid":
                    return input.AsString();
                case "Boolean":
                    return input.AsBool().WithBoolBrowser();
                case "Decimal":
                    return input.AsDecimal();
                case "Double":
                    return input.AsDouble();
                case "Byte":
                    return input.AsByte();
                case "Int16":
                    return input.AsInt16();
                case "Int32":
                    return input.AsInt32();
                case "Int64":
                    return input.AsInt64();
                case "Date":
                case "DateTime":
                case "DateTimeOffset":
                    return input.AsDateTime().WithDateTimeBrowser();
                case "TimeOfDay":
                    throw new RunbookException($"Input data type {dataType} is not supported.");
                default:
                    throw new RunbookException($"Input field data type {dataType}.");
            }
        }
    }
}
