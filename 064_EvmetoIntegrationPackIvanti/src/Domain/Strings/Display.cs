namespace Evmeto.IntegrationPack.Ivanti.Domain.Strings
{
    /// <summary>
    /// Strings that appear in the runbook designer.
    /// </summary>
    public static class Display
    {
        /// <summary>
        /// Pack name; the same text is used as the logger source in ActivityBase.
        /// </summary>
        public const string IpName = "Evmeto.IntegrationPack.Ivanti";
        /// <summary>
        /// Also used as the licence product key and as the folder name in the default configuration
        /// path.
        /// </summary>
        public const string IpGuid = "031B06D9-2882-4E38-8B98-B7353D6F1E19";

        /// <summary>
        /// Orchestrator date format
        /// </summary>
        public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// Input name used to choose which business object an activity works on.
        /// </summary>
        public const string BusinessObjectType = "Business Object Type";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string CreateBusinessObject = "Create Business Object";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string UpdateBusinessObject = "Update Business Object";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string GetBusinessObject = "Get Business Object";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string MonitorBusinessObject = "Monitor Business Object";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string DeleteBusinessObject = "Delete Business Object";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string CreateRelationship = "Create Relationship";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string GetRelationship = "Get Relationship";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string DeleteRelationship = "Delete Relationship";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string UploadAttachment = "Upload Attachment";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string GetAttachment = "Get Attachment";

        /// <summary>
        /// Activity name
        /// </summary>
        public const string DownloadAttachment = "Download Attachment";

        /// <summary>
        /// Activity Operations /Config Input string
        /// </summary>
        public const string ServerUrl = "Server URL";

        /// <summary>
        /// Activity Operations /Config Input string
        /// </summary>
        public const string RestApiKey = "REST API Key";

        /// <summary>
        /// Activity Operations /Config Input string
        /// </summary>
        public const string ConfigurationFilePath = "Configuration File Path";

        /// <summary>
        /// Activity Operation Input string
        /// </summary>
        public const string Limit = "Limit";

        /// <summary>
        /// Activity Operation Input string
        /// </summary>
        public const string Skip = "Skip";

        /// <summary>
        /// Activity Operation Input string
        /// </summary>
        public const string OrderBy = "Order By";

        /// <summary>
        /// Activity Operation Input string
        /// </summary>
        public const string Descending = "Descending";

        /// <summary>
        /// Activity Operation output string.
        /// </summary>
        public const string ObjectCount = "Object Count";

        /// <summary>
        /// Activity Operation output string.
        /// </summary>
        public const string TotalObjectCount = "Total Object Count";

        /// <summary>
        /// Activity Operation output string.
        /// </summary>
        public const string RelationshipCount = "Relationship Count";

        /// <summary>
        /// Activity Operation output string.
        /// </summary>
        public const string IsRelated = "Is Related";

        /// <summary>
        /// Activity Operation input string.
        /// </summary>
        public const string BusinessObjectRelationship = "Relationship";

        /// <summary>
        /// Activity Operation input string
        /// </summary>
        public const string MonitorNew = "Monitor New";

        /// <summary>
        /// Activity Operation input string
        /// </summary>
        public const string MonitorUpdated = "Monitor Updated";

        /// <summary>
        /// Activity Operation input string.
        /// </summary>
        public const string MonitorInterval = "Monitor Interval (seconds)";

        /// <summary>
        /// Activity Operation input string.
        /// </summary>
        public const string CreateTolerance = "Create Tolerance (seconds)";

        /// <summary>
        /// Activity Operation Input string
        /// </summary>
        public const string AttachmentId = "Attachment ID";

        /// <summary>
        /// Activity Operation Input string
        /// </summary>
        public const string FilePath = "File Path";

        /// <summary>
        /// Activity Operation Input string
        /// </summary>
        public const string DownloadFolder = "Download Folder";

        /// <summary>
        /// Input name for the choice of what happens when a downloaded file already exists.
        /// </summary>
        public const string IfAttachmentExists = "If Attachment Exists";

        /// <summary>
        /// Allowed values for the If Attachment Exists input.
        /// </summary>
        public static class FileSaveOptions
        {
            public const string Rename = "Rename";

            public const string Overwrite = "Overwrite";

            public const string Ignore = "Ignore";

            /// <summary>
            /// Collection of <see cref="FileSaveOptions"/>
            /// </summary>
            public static System.Collections.Generic.IEnumerable<string> List = new[] 
            {
                Rename,
                Overwrite,
                Ignore
            };
        }
    }
}
