/*
 * Parameter names kept under SmartParameter; all but RequestTemplate alias the matching
 * CommandParameter constants, so the strings stay identical to the declared parameter names.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class SmartParameter
    {
        /// <summary>
        /// The only literal here, and it differs from CommandParameter.Template, whose value is
        /// Template.
        /// </summary>
        public const string RequestTemplate = "RequestTemplate";
        public const string Connection = CommandParameter.Connection;
        public const string RequestId = CommandParameter.RequestId;
        public const string UserId = CommandParameter.UserId;
        public const string Name = CommandParameter.UserName;
        public const string NoteId = CommandParameter.NoteId;
        public const string TaskId = CommandParameter.TaskId;
        public const string WorklogId = CommandParameter.WorklogId;
        public const string InputObject = CommandParameter.InputObject;
    }
}
