/*
 * Holds the cmdlet names the module uses, written in PowerShell's Verb-Noun form with every noun
 * starting with ServiceDeskPlus. Each resource gets its own block of verbs.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class CommandName
    {
        /// <summary>
        /// Users and technicians have only a Get name; no New, Set or Remove is defined for them.
        /// </summary>
        public const string GetUser = "Get-ServiceDeskPlusUser";
        public const string GetTechnician = "Get-ServiceDeskPlusTechnician";

        /// <summary>
        /// Requests are the only resource with Close and an on-hold command in addition to the four
        /// usual verbs.
        /// </summary>
        public const string CloseRequest = "Close-ServiceDeskPlusRequest";
        public const string GetRequest = "Get-ServiceDeskPlusRequest";
        public const string NewRequest = "New-ServiceDeskPlusRequest";
        public const string RemoveRequest = "Remove-ServiceDeskPlusRequest";
        public const string SetRequest = "Set-ServiceDeskPlusRequest";
        /// <summary>
        /// The on-hold command keeps the Set verb and appends OnHold to the noun instead of using a
        /// separate verb.
        /// </summary>
        public const string SetRequestOnHold = "Set-ServiceDeskPlusRequestOnHold";

        /// <summary>
        /// Notes, tasks and worklogs each get the same Get, New, Remove and Set names, with the
        /// noun formed as ServiceDeskPlusRequest followed by the child name.
        /// </summary>
        public const string GetRequestNote = "Get-ServiceDeskPlusRequestNote";
        public const string NewRequestNote = "New-ServiceDeskPlusRequestNote";
        public const string RemoveRequestNote = "Remove-ServiceDeskPlusRequestNote";
        public const string SetRequestNote = "Set-ServiceDeskPlusRequestNote";

        public const string GetRequestTask = "Get-ServiceDeskPlusRequestTask";
        public const string NewRequestTask = "New-ServiceDeskPlusRequestTask";
        public const string RemoveRequestTask = "Remove-ServiceDeskPlusRequestTask";
        public const string SetRequestTask = "Set-ServiceDeskPlusRequestTask";

        public const string GetRequestWorklog = "Get-ServiceDeskPlusRequestWorklog";
        public const string NewRequestWorklog = "New-ServiceDeskPlusRequestWorklog";
        public const string RemoveRequestWorklog = "Remove-ServiceDeskPlusRequestWorklog";
        public const string SetRequestWorklog = "Set-ServiceDeskPlusRequestWorklog";

        /// <summary>
        /// Task worklogs nest under tasks, so their noun chains Request, Task and Worklog.
        /// </summary>
        public const string GetRequestTaskWorklog = "Get-ServiceDeskPlusRequestTaskWorklog";
        public const string NewRequestTaskWorklog = "New-ServiceDeskPlusRequestTaskWorklog";
        public const string RemoveRequestTaskWorklog = "Remove-ServiceDeskPlusRequestTaskWorklog";
        public const string SetRequestTaskWorklog = "Set-ServiceDeskPlusRequestTaskWorklog";
    }
}
