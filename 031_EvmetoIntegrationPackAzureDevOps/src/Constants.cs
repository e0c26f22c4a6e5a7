/*
 * Holds the string constants that the activities use as display names for inputs, outputs, options
 * and published fields, plus licensing values and a date format. Names is the single source of the
 * display strings. Inputs, Outputs, CommonInputs, CommonOutputs and MonitorWorkItem.Inputs only
 * alias entries of Names, so changing a Names value renames the matching input or output wherever
 * the alias is used. IfAttachmentExists takes its strings from the AttachmentOptions member names.
 * Defaults.OrchestratorDateTimeFormat is the exact pattern that
 * StringExtensions.ParseOrchestratorNowDateTime parses.
 */
namespace Evmeto.IntegrationPack.Azure.DevOps
{
    using System;

    public class Constants
    {
        public static class Licensing
        {
            /// <summary>
            /// This is static readonly rather than const because a DateTime cannot be a
            /// compile-time constant. The type initializer computes it once, as a fixed date plus
            /// seven days.
            /// </summary>
            public static readonly DateTime BuildDate = new DateTime(2026, 7, 9).AddDays(7);

            public const string ProductKeyX86 = "A262045B-96AE-4FE5-A18E-DFC4E128CC35";
            public const string ProductKeyX64 = "68B6E2B5-02A2-4D17-A501-F0939F909112";
            public const string ProductKey = "68B6E2B5-02A2-4D17-A501-F0939F909112";

        }

        public static class Defaults
        {
            /// <summary>
            /// ParseExact applies this with the invariant culture, so text must have a four-digit
            /// year, two-digit month, day, 24-hour hour, minute and second, separated exactly as
            /// shown. Fractional seconds or a zone suffix make it throw FormatException.
            /// </summary>
            public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        }

        public static class MonitorType
        {
            public const string New = "New";

            public const string Updated = "Updated";

            public const string NewAndUpdated = "New and Updated";
        }

        /// <summary>
        /// Every other name class in this file points back at these labels, so this is the place to
        /// change visible text.
        /// </summary>
        public static class Names
        {
            public const string CreateWorkItemActivity = "Create Work Item";
            public const string CreateWorkItemCustomActivity = "Create Work Item (Custom)";
            public const string UpdateWorkItemActivity = "Update Work Item";
            public const string UpdateWorkItemCustomActivity = "Update Work Item (Custom)";
            public const string DeleteWorkItemActivity = "Delete Work Item";
            public const string GetWorkItemActivity = "Get Work Item";
            public const string MonitorWorkItemActivity = "Monitor Work Item";
            public const string AddAttachmentActivity = "Add Attachment";
            public const string DeleteAttachmentActivity = "Delete Attachment";
            public const string SaveAttachmentActivity = "Save Attachment Activity";
            public const string GetAttachmentActivity = "Get Attachment Activity";
            public const string GetProjectActivity = "Get Project Activity";

            /// <summary>
            /// TfsUser and TfsPassword are reused by CommonInputs as UserName and Password, so
            /// editing them also renames those common inputs.
            /// </summary>
            public const string TfsServer = "Server URL";
            public const string TfsUser = "User Name";
            public const string TfsPassword = "Password";
            public const string PersonalAccessToken = "Personal Access Token";
            public const string CustomConfigFile = "Custom Config File";
            public const string SkipCertificateValidation = "Skip Certificate Validation";


            public const string Collection = "Collection";
            public const string Project = "Project";
            public const string WorkItemType = "Work Item Type";
            public const string WorkItemId = "Work Item Id";
            public const string AttachmentId = "Attachment Id";
            public const string FilePath = "File Path";
            public const string Comment = "Comment";
            public const string FolderPath = "Folder Path";
            /// <summary>
            /// This label shares its name with the nested IfAttachmentExists class. Inputs
            /// qualifies it as Names.IfAttachmentExists to get this string rather than the class.
            /// </summary>
            public const string IfAttachmentExists = "If Attachment Exists";

            public const string Count = "Count";

            public const string MonitorType = "Monitor Type";
            public const string PollingInterval = "Polling Interval";

            public const string AttachedTime = "Attached Time";
            public const string AttachedTimeUtc = "Attached Time Utc";
            public const string CreationTime = "Creation Time";
            public const string CreationTimeUtc = "Creation Time Utc";
            public const string Id = "Id";
            public const string LastWriteTime = "Last Write Time";
            public const string LastWriteTimeUtc = "Last Write Time Utc";
            /// <summary>
            /// The constant is named Length, but the label shown is "Size (bytes)".
            /// </summary>
            public const string Length = "Size (bytes)";
            public const string Name = "Name";
            public const string Extension = "Extension";
            public const string Area = "Area";
            public const string Iteration = "Iteration";
            public const string AreaId = "Area ID";
            public const string IterationId = "Iteration ID";
            public const string RenameFile = "New File Name";

            public const string Areas = "Areas";
            public const string Iterations ="Iterations";

            public const string WorkItemTypes ="Work Item Types";
            public const string Categories = "Categories";
            public const string Uri = "Uri";
            /// <summary>
            /// ProjectId holds the same text "Id" as Id above, so both publish under one label.
            /// They are separate literals, so changing one leaves the other unchanged.
            /// </summary>
            public const string ProjectId = "Id";
            public const string AreaPath = "Area Path";
            public const string IterationPath = "Iteration Path";
            public const string ChangedDate = "Changed Date";
            public const string CreatedDate = "Created Date";
            public const string CreatedBy = "Created By";

            public const string ManagedIdentityClientId = "Managed Identity Client Id";
            public const string AuthenticationType = "Authentication Type";
            /// <summary>
            /// The visible label differs from the constant name, so search for the constant, not
            /// the text, when tracing its use.
            /// </summary>
            public const string UseAzureInteractiveInDesigner = "Entra ID Sign-on (Designer only)";
        }

        public static class Options
        {
            public const string WindowsAuthentication = "Windows Authentication";
            public const string PersonalAccessToken = "Personal Access Token";
            public const string ManagedIdentity = "Managed Identity";
            /// <summary>
            /// This is a literal comma-separated list that repeats the three option strings above,
            /// in the same order. It is not built from them, so renaming an option means editing
            /// this string as well.
            /// </summary>
            public const string AuthenticationTypes = "Windows Authentication,Personal Access Token,Managed Identity";
        }

        public static class Inputs
        {
            /// <summary>
            /// Each input key equals its Names label, so the designer label and the key read back
            /// at run time are the same string.
            /// </summary>
            public const string Collection = Names.Collection;
            public const string Project = Names.Project;
            public const string WorkItemType = Names.WorkItemType;
            public const string WorkItemId = Names.WorkItemId;
            public const string AttachmentId = Names.AttachmentId;
            public const string FilePath = Names.FilePath;
            public const string FolderPath = Names.FolderPath;
            public const string Comment = Names.Comment;
            public const string IfAttachmentExists = Names.IfAttachmentExists;
        }

        public static class Outputs
        {
            public const string Collection = Names.Collection;
            public const string Project = Names.Project;
            public const string WorkItemType = Names.WorkItemType;
            public const string WorkItemId = Names.WorkItemId;
            public const string AttachmentId = Names.AttachmentId;
            public const string FilePath = Names.FilePath;
        }

        public static class CommonInputs
        {
            public const string PollingInterval = Names.PollingInterval;
            public const string UserName = Names.TfsUser;
            public const string Password = Names.TfsPassword;
            public const string CustomConfigFile = Names.CustomConfigFile;
        }

        public static class CommonOutputs
        {
            public const string Count = Names.Count;
        }

        public static class MonitorWorkItem
        {
            public static class Inputs
            {
                /// <summary>
                /// The explicit Names qualifier picks the "Monitor Type" label. Unqualified,
                /// MonitorType would bind to the nested Constants.MonitorType class instead.
                /// </summary>
                public const string MonitorType = Names.MonitorType;
            }
        }

        public static class IfAttachmentExists
        {
            /// <summary>
            /// nameof gives the enum member name as a compile-time string, so these values stay
            /// equal to the AttachmentOptions member names and follow any rename of those members.
            /// </summary>
            public const string Rename = nameof(Common.AttachmentOptions.Rename);
            public const string Overwrite = nameof(Common.AttachmentOptions.Overwrite);
            public const string Ignore = nameof(Common.AttachmentOptions.Ignore);
        }
    }
}
