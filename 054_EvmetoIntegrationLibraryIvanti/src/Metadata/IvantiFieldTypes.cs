/*
 * Lists the DataType strings that field metadata carries. The value mappers match Field.DataType
 * against these with an ordinal switch, so spelling and case must match exactly. Double and
 * TimeOfDay have no case in either mapper.
 */
namespace Evmeto.IntegrationLibrary.Ivanti.Metadata
{
    public class IvantiFieldTypes
    {
        public const string String = "String";
        public const string Boolean = "Boolean";
        public const string Date = "Date";
        public const string DateTime = "DateTime";
        public const string DateTimeOffset = "DateTimeOffset";
        public const string Decimal = "Decimal";
        public const string Double = "Double";
        public const string Byte = "Byte";
        public const string Int16 = "Int16";
        public const string Int32 = "Int32";
        public const string Int64 = "Int64";
        public const string Guid = "Guid";
        public const string TimeOfDay = "TimeOfDay";
    }
}
