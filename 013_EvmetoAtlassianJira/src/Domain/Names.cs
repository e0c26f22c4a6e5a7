/*
 * Gathers the string constants the module shares into nested static classes: cmdlet names, general
 * labels, configuration keys, output names, parameter set names and parameter labels. As C#
 * consts, the values are compiled into each place that uses them, so changing one requires
 * rebuilding the code that references it. The worklog cmdlets read ParameterSets both in their
 * Cmdlet and Parameter attributes and in their switch cases, so renaming a value changes both
 * together.
 */
namespace Evmeto.Atlassian.Jira.Domain
{
    public static class Names
    {
        /// <summary>
        /// Full cmdlet names in Verb-Noun form. For example, AddWatcher equals VerbsCommon.Add
        /// joined by a hyphen to the noun JiraIssueWatcher in AddWatcherCommand's attribute, so
        /// renaming a cmdlet means updating both.
        /// </summary>
        public static class Commands
        {
            // Add
            public const string AddAttachmentContent = "Add-JiraIssueAttachment";
            public const string AddComment = "Add-JiraIssueComment";
            public const string AddWatcher = "Add-JiraIssueWatcher";
            public const string AddWorklog = "Add-JiraIssueWorklog";

            // Get
            public const string GetIssue = "Get-JiraIssue";
            public const string GetAttachmentContent = "Get-JiraIssueAttachmentContent";
            /// <summary>
            /// GetAttachmentInfo maps to Get-JiraIssueAttachment, while GetAttachmentContent keeps
            /// the Content suffix.
            /// </summary>
            public const string GetAttachmentInfo = "Get-JiraIssueAttachment";
            public const string GetComment = "Get-JiraIssueComment";
            public const string GetTransition = "Get-JiraIssueTransition";
            public const string GetWatcher = "Get-JiraIssueWatcher";
            public const string GetWorklog = "Get-JiraIssueWorklog";
            public const string GetUser = "Get-JiraUser";

            // Invoke
            public const string TransitionIssue = "Invoke-JiraIssueTransition";

            // Remove
            public const string RemoveIssue = "Remove-JiraIssue";
            public const string RemoveAttachment = "Remove-JiraIssueAttachment";
            public const string RemoveComment = "Remove-JiraIssueComment";
            public const string RemoveWatcher = "Remove-JiraIssueWatcher";
            public const string RemoveWorklog = "Remove-JiraIssueWorklog";

            // New
            public const string NewIssue = "New-JiraIssue";

            // Set
            public const string SetIssue = "Set-JiraIssue";
            public const string SetComment = "Set-JiraIssueComment";
            public const string SetWorklog = "Set-JiraIssueWorklog";
        }

        /// <summary>
        /// General labels. Auto here reads Automatic and differs from ParameterSets.Auto, so the
        /// two are not interchangeable.
        /// </summary>
        public static class Common
        {
            public const string AllUsers = "All Users";
            public const string Developers = "Developers";
            public const string Administrators = "Administrators";
            public const string Auto = "Automatic";
            public const string Leave = "Leave";
            public const string New = "New";
            public const string Manual = "Manual";
            /// <summary>
            /// TransitionId and TransitionName are labels with spaces, unlike the Outputs constants
            /// of the same names.
            /// </summary>
            public const string TransitionId = "Transition ID";
            public const string TransitionName = "Transition Name";
        }

        /// <summary>
        /// Keys for connection settings: the service URL, credentials, the license key, and a proxy
        /// with its own domain and credentials.
        /// </summary>
        public static class Configuration
        {
            /// <summary>
            /// The value writes URL in capitals, unlike the constant's name; match the value, not
            /// the name.
            /// </summary>
            public const string JiraWebServiceUrl = "JiraWebServiceURL";
            public const string UserName = "UserName";
            public const string Password = "Password";
            public const string LicenseKey = "LicenseKey";
            public const string ProxyUrl = "ProxyURL";
            public const string ProxyDomain = "ProxyDomain";
            public const string ProxyUserName = "ProxyUserName";
            public const string ProxyPassword = "ProxyPassword";
        }

        /// <summary>
        /// Output field names. Every value equals its constant's name except Active, which maps to
        /// IsActive.
        /// </summary>
        public static class Outputs
        {
            public const string IssueKey = "IssueKey";
            public const string AuthorName = "AuthorName";
            public const string AuthorAccountId = "AuthorAccountId";
            public const string AuthorDisplayName = "AuthorDisplayName";
            public const string AuthorEmailAddress = "AuthorEmailAddress";
            public const string CommentId = "CommentId";
            public const string WorkLogId = "WorkLogId";
            public const string AttachmentId = "AttachmentId";
            public const string FileName = "FileName";
            public const string FileSize = "FileSize";
            public const string MimeType = "MimeType";
            public const string Created = "Created";
            public const string TransitionId = "TransitionId";
            public const string TransitionName = "TransitionName";
            /// <summary>
            /// The UpdateAuthor names parallel the Author names field for field, including the
            /// Active flag further down.
            /// </summary>
            public const string UpdateAuthorName = "UpdateAuthorName";
            public const string UpdateAuthorAccountId = "UpdateAuthorAccountId";
            public const string UpdateAuthorDisplayName = "UpdateAuthorDisplayName";
            public const string UpdateAuthorEmailAddress = "UpdateAuthorEmailAddress";
            public const string Content = "Content";
            public const string AuthorActive = "AuthorActive";
            public const string UpdateAuthorActive = "UpdateAuthorActive";
            public const string Updated = "Updated";
            public const string Comment = "Comment";
            public const string Visibility = "Visibility";
            public const string Started = "Started";
            public const string TimeSpent = "TimeSpent";
            /// <summary>
            /// The watcher fields cover AccountId, DisplayName, Key and Active, with no email or
            /// name entry.
            /// </summary>
            public const string WatcherAccountId = "WatcherAccountId";
            public const string WatcherDisplayName = "WatcherDisplayName";
            public const string WatcherKey = "WatcherKey";
            public const string WatcherActive = "WatcherActive";
            public const string AccountId = "AccountId";
            public const string EmailAddress = "EmailAddress";
            public const string Name = "Name";
            public const string DisplayName = "DisplayName";
            public const string Active = "IsActive";
            public const string Locale = "Locale";
            public const string TimeZone = "TimeZone";
        }
        /// <summary>
        /// Parameter set names for the worklog cmdlets, where Auto is the default set in each
        /// Cmdlet attribute. Manual means reduce on add and increase on remove, and the set cmdlet
        /// has no Manual parameter.
        /// </summary>
        public static class ParameterSets
        {
            public const string Auto = "Auto";
            public const string New = "New";
            public const string Manual = "Manual";
            public const string Leave = "Leave";
        }

        /// <summary>
        /// Display labels, many containing spaces, so they differ from the cmdlets' PowerShell
        /// parameter names such as IssueKey.
        /// </summary>
        public static class Parameters
        {
            public const string Connection = "Connection";
            public const string IssueKey = "Issue Key";
            public const string Project = "Project";
            public const string IssueType = "Issue Type";
            /// <summary>
            /// The value spells Sub-tasks with a hyphen.
            /// </summary>
            public const string RemoveSubtasks = "Remove Sub-tasks";
            public const string Comment = "Comment";
            public const string Visibility = "Visibility";
            public const string Watcher = "Watcher";
            public const string AdjustEstimate = "Adjust Estimate";
            public const string TimeSpent = "Time Spent";
            public const string Started = "Started";
            public const string NewEstimate = "New Estimate";
            /// <summary>
            /// ReduceEstimateBy and IncreaseEstimateBy end in By, while the matching cmdlet
            /// properties are named ReduceEstimate and IncreaseEstimate.
            /// </summary>
            public const string ReduceEstimateBy = "Reduce Estimate By";
            public const string WorkDescription = "Work Description";
            public const string FileName = "File Name";
            public const string Content = "Content";
            public const string TransitionBy = "Transition By";
            public const string TransitionId = "Transition ID";
            public const string TransitionName = "Transition Name";
            public const string CommentId = "Comment ID";
            public const string WorkLogId = "Work Log ID";
            public const string IncreaseEstimateBy = "Increase Estimate By";
            public const string AttachmentId = "Attachment ID";
            public const string SearchBy = "Search By";
            /// <summary>
            /// Offset, Limit, Query, OrderBy and Ascending each have a value equal to their name,
            /// apart from the space in Order By.
            /// </summary>
            public const string Offset = "Offset";
            public const string Limit = "Limit";
            public const string Query = "Query";
            public const string OrderBy = "Order By";
            public const string Ascending = "Ascending";
        }
    }
}
