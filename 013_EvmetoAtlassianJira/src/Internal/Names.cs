/*
 * Holds string constants in nested static classes grouped by kind: cmdlet names, fixed display
 * texts, configuration keys, output names, parameter set names and parameter labels. None of the
 * classes holds state or logic. Because the values are const, they are copied into the code that
 * uses them at compile time, so changing one requires rebuilding every assembly that references
 * it.
 */
namespace Evmeto.Atlassian.Jira.Internal
{
    public static class Names
    {
        /// <summary>
        /// Each value is the verb-noun name a cmdlet is invoked by. Several match the Cmdlet
        /// attributes shown, such as Add-JiraIssueComment for AddCommentCommand and
        /// Invoke-JiraIssueTransition for InvokeTransitionCommand. Nothing ties a constant to its
        /// attribute, so renaming a cmdlet means editing its constant too.
        /// </summary>
        public static class Commands
        {
            public const string AddAttachmentContent = "Add-JiraIssueAttachment";
            public const string AddIssueComment = "Add-JiraIssueComment";
            public const string AddWatcher = "Add-JiraIssueWatcher";
            public const string AddIssueWorklog = "Add-JiraIssueWorklog";
            public const string GetIssue = "Get-JiraIssue";
            public const string GetAttachmentContent = "Get-JiraIssueAttachmentContent";
            public const string GetIssueAttachment = "Get-JiraIssueAttachment";
            public const string GetIssueComment = "Get-JiraIssueComment";
            public const string GetIssueTransition = "Get-JiraIssueTransition";
            public const string GetIssueWatcher = "Get-JiraIssueWatcher";
            public const string GetIssueWorklog = "Get-JiraIssueWorklog";
            public const string GetUser = "Get-JiraUser";
            public const string GetGroup = "Get-JiraGroup";
            /// <summary>
            /// The constant is named TransitionIssue, while the cmdlet name it holds uses the
            /// Invoke verb.
            /// </summary>
            public const string TransitionIssue = "Invoke-JiraIssueTransition";
            public const string RemoveIssue = "Remove-JiraIssue";
            public const string RemoveAttachment = "Remove-JiraIssueAttachment";
            public const string RemoveComment = "Remove-JiraIssueComment";
            public const string RemoveWatcher = "Remove-JiraIssueWatcher";
            public const string RemoveIssueWorklog = "Remove-JiraIssueWorklog";
            public const string NewIssue = "New-JiraIssue";
            public const string SetIssue = "Set-JiraIssue";
            public const string SetIssueComment = "Set-JiraIssueComment";
            public const string SetIssueWorklog = "Set-JiraIssueWorklog";
        }

        /// <summary>
        /// Human-readable texts rather than identifiers; several spell out worklog estimate choices
        /// and the two ways of selecting a transition.
        /// </summary>
        public static class Common
        {
            /// <summary>
            /// These are three access-level texts. The cmdlets shown take Visibility as a free
            /// string and do not reference them.
            /// </summary>
            public const string AllUsers = "All Users";
            public const string Developers = "Developers";
            public const string Administrators = "Administrators";
            /// <summary>
            /// Named Auto, but its text describes reducing the estimate by the time spent; it pairs
            /// by name with ParameterSets.Auto.
            /// </summary>
            public const string Auto = "Reduce estimate by time spent";
            public const string LeaveEstimate = "Leave estimate unchanged";
            public const string NewEstimate = "Set new estimate";
            public const string ReduceEstimate = "Reduce estimate";
            public const string TransitionId = "Transition ID";
            public const string TransitionName = "Transition Name";
        }

        /// <summary>
        /// Key names for configuration entries, covering the service address, credentials, a
        /// licence key and proxy settings; only the names live here, never their values.
        /// </summary>
        public static class Configuration
        {
            public const string JiraWebServiceUrl = "JiraWebServiceUrl";
            public const string UserName = "Username";
            public const string ApiToken = "ApiToken";
            public const string LicenseKey = "LicenseKey";
            public const string ProxyUrl = "ProxyUrl";
            public const string ProxyDomain = "ProxyDomain";
            public const string ProxyUserName = "ProxyUserName";
            public const string ProxyPassword = "ProxyPassword";
        }

        /// <summary>
        /// Names for output values; most equal their constant names.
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
            public const string WatcherAccountId = "WatcherAccountId";
            public const string WatcherDisplayName = "WatcherDisplayName";
            public const string WatcherKey = "WatcherKey";
            public const string WatcherActive = "WatcherActive";
            public const string AccountId = "AccountId";
            public const string EmailAddress = "EmailAddress";
            public const string Name = "Name";
            public const string DisplayName = "DisplayName";
            /// <summary>
            /// The one output whose text differs from its constant name: Active maps to IsActive.
            /// </summary>
            public const string Active = "IsActive";
            public const string Locale = "Locale";
            public const string TimeZone = "TimeZone";
        }

        /// <summary>
        /// Short set names Auto, New, Manual and Leave. AddIssueWorklogCommand instead switches on
        /// the literals Default, NewEstimate and ReduceEstimate, so editing these does not change
        /// that cmdlet.
        /// </summary>
        public static class ParameterSets
        {
            public const string Auto = "Auto";
            public const string New = "New";
            public const string Manual = "Manual";
            public const string Leave = "Leave";
        }

        /// <summary>
        /// Display labels for parameters, with multi-word names split by spaces, such as Issue Key
        /// for IssueKey and Remove Sub-tasks for RemoveSubtasks. NextPageToken is the one
        /// multi-word label kept joined.
        /// </summary>
        public static class Parameters
        {
            public const string Connection = "Connection";
            /// <summary>
            /// Unlike Outputs.IssueKey, this label contains a space, so the two cannot be swapped
            /// where an exact name is matched.
            /// </summary>
            public const string IssueKey = "Issue Key";
            public const string Project = "Project";
            public const string IssueType = "Issue Type";
            public const string RemoveSubtasks = "Remove Sub-tasks";
            public const string Comment = "Comment";
            public const string Visibility = "Visibility";
            public const string Watcher = "Watcher";
            public const string AdjustEstimate = "Adjust Estimate";
            public const string TimeSpent = "Time Spent";
            public const string Started = "Started";
            public const string NewEstimate = "New Estimate";
            public const string ReduceEstimateBy = "Reduce Estimate By";
            public const string WorkDescription = "Work Description";
            public const string FileName = "File Name";
            public const string Content = "Content";
            /// <summary>
            /// TransitionId and TransitionName carry the same texts as the Common constants of
            /// those names, but the two pairs are separate constants, so editing one leaves the
            /// other unchanged.
            /// </summary>
            public const string TransitionBy = "Transition By";
            public const string TransitionId = "Transition ID";
            public const string TransitionName = "Transition Name";
            public const string CommentId = "Comment ID";
            public const string WorkLogId = "Work Log ID";
            public const string IncreaseEstimateBy = "Increase Estimate By";
            public const string AttachmentId = "Attachment ID";
            public const string SearchBy = "Search By";
            public const string NextPageToken = "NextPageToken";
            public const string Limit = "Limit";
            public const string Query = "Query";
            public const string OrderBy = "Order By";
            public const string Ascending = "Ascending";
        }
    }
}
