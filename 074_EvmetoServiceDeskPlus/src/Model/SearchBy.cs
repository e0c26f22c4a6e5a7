/*
 * Labels for the ways a search can select records: by one of six IDs, by user name, by filters, or
 * from an input object.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class SearchBy
    {
        public const string RequestId = "Request ID";
        public const string NoteId = "Note ID";
        public const string TaskId = "Task ID";
        public const string UserId = "User ID";
        public const string TechnicianId = "Technician ID";
        public const string WorklogId = "Worklog ID";

        public const string UserName = "User Name";
        public const string Filters = "Filters";
        public const string InputObject = "Input Object";
    }
}
