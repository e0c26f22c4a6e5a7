/*
 * Column-name constants for transform map data: source and target tables and fields, coalesce,
 * date format, mandatory-field enforcement, map, name and order.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public static class TransformMapFields
    {
        public const string Coalesce = "coalesce";
        public const string DateFormat = "date_format";
        public const string EnforceMandatoryFields = "enforce_mandatory_fields";
        public const string Map = "map";
        public const string Name = "name";
        public const string Order = "order";
        public const string SourceField = "source_field";
        public const string SourceTable = "source_table";
        public const string TargetField = "target_field";
        public const string TargetTable = "target_table";
    }
}
