/*
 * Names of cmdlet parameter sets. Apart from Default, each reuses the CommandParameter constant
 * for the parameter that defines the set, so a set and its key parameter always share a name.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class ParameterSet
    {
        public const string Default = "Default";
        public const string Filters = CommandParameter.Filters;
        public const string RequestId = CommandParameter.RequestId;
        public const string UserId = CommandParameter.UserId;
        public const string TechnicianId = CommandParameter.TechnicianId;
        public const string NoteId = CommandParameter.NoteId;
        public const string TaskId = CommandParameter.TaskId;
        public const string WorklogId = CommandParameter.WorklogId;
        /// <summary>
        /// Resolves through CommandParameter.UserName, whose value is Name.
        /// </summary>
        public const string Name = CommandParameter.UserName;
        public const string InputObject = CommandParameter.InputObject;
    }
}
