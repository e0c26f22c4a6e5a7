/*
 * Labels for targeting a removal: by request, note or task ID, or by input object.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class RemoveBy
    {
        public const string RequestId = "Request ID";
        public const string NoteId = "Note ID";
        public const string TaskId = "Task ID";
        public const string InputObject = "Input Object";
    }
}
