/*
 * Type names that the input mapper matches exactly against FieldInfo.Type; Date and DateTime are
 * capitalised, the rest are lower case.
 */
namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    public class DalnoVikTypes
    {
        public const string String = "string";
        public const string Bool = "bool";

        public const string Decimal = "decimal";
        public const string Double = "double";
        public const string Int32 = "int32";
        public const string Int64 = "int64";

        public const string Date = "Date";
        public const string DateTime = "DateTime";
    }
}
