/*
 * Shared spellings of cmdlet parameter names, grouped by use: connection and template, record
 * identifiers, closure details, listing options and on-hold scheduling. ParameterSet and
 * SmartParameter reuse several of them.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class CommandParameter
    {
        public const string Connection = "Connection";
        public const string Template = "Template";

        public const string RequestId = "RequestId";
        public const string NoteId = "NoteId";
        public const string TaskId = "TaskId";
        public const string TechnicianId = "TechnicianId";
        public const string WorklogId = "WorklogId";
        public const string InputObject = "InputObject";      
        public const string Values = "Values";

        /// <summary>
        /// Parameters named for the details of closing a request.
        /// </summary>
        public const string Acknowledged = "Acknowledged";
        public const string ClosureCode = "ClosureCode";
        public const string ClosureComments = "ClosureComments";
        public const string FirstCallResolution = "FirstCallResolution";
        public const string RequesterComments = "RequesterComments";

        /// <summary>
        /// Options that shape a listing: filtering, sort direction, sort field, count limit and
        /// starting offset.
        /// </summary>
        public const string Filters = "Filters";
        public const string Ascending = "Ascending";
        public const string Limit = "Limit";
        public const string OrderBy = "OrderBy";
        public const string Offset = "Offset";
        public const string UserId = "UserId";
        /// <summary>
        /// The constant is called UserName, but its value is Name, so the parameter appears as
        /// -Name; ParameterSet.Name and SmartParameter.Name reuse it.
        /// </summary>
        public const string UserName = "Name";

        /// <summary>
        /// Parameters named for the details of putting a request on hold.
        /// </summary>
        public const string ScheduledTime = "ScheduledTime";
        public const string Comments = "Comments";
        public const string HeldBy = "HeldBy";
        public const string ChangeToStatus = "ChangeToStatus";
    }
}
