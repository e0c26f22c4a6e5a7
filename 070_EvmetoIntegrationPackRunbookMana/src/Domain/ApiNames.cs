/*
 * Field-name constants whose values equal their own names, e.g. RunbookServerId is
 * "RunbookServerId". Several match names given in ApiFilter and JsonProperty attributes on the
 * data classes, such as Id, CreationTime, LastModifiedTime and RunbookId, so code can use one
 * symbol instead of repeating the literal.
 */
namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public static class ApiNames
    {
        public const string CreationTime = "CreationTime";
        public const string Description = "Description";
        public const string Direction = "Direction";
        public const string FolderId = "FolderId";
        public const string Id = "Id";
        public const string IsMonitor = "IsMonitor";
        public const string JobId = "JobId";
        public const string Name = "Name";
        public const string Path = "Path";
        public const string RunbookId = "RunbookId";
        public const string RunbookInstanceId = "RunbookInstanceId";
        public const string RunbookServerId = "RunbookServerId";
        public const string LastModifiedTime = "LastModifiedTime";
        public const string SourceId = "SourceId";
        public const string SourceName = "SourceName";
        public const string Summary = "Summary";
        public const string Status = "Status";
        public const string Type = "Type";
    }
}
