/*
 * Labels for targeting an insert: by request, note or task ID, or by input object.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class InsertBy
    {
        public const string RequestId = "Request ID";
        public const string NoteId = "Note ID";
        public const string TaskId = "Task ID";
        public const string InputObject = "Input Object";
    }
}
