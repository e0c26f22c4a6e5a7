/*
 * Names the parameter sets as string constants; every member except Identifiers takes its value
 * from nameof, so each value matches its own identifier.
 */
namespace Evmeto.Slack.Helpers
{
    public static class ParameterSets
    {
        /// <summary>
        /// Written as a literal instead of nameof, but its value still equals the member name.
        /// </summary>
        public const string Identifiers = "Identifiers";
        public const string InputObject = nameof(InputObject);
        public const string Default = nameof(Default);
        public const string Channel = nameof(Channel);
        public const string Timestamp = nameof(Timestamp);
        public const string DateRange = nameof(DateRange);
        public const string UserId = nameof(UserId);
        public const string User = nameof(User);
        public const string Timespan = nameof(Timespan);
        public const string Text = nameof(Text);
        public const string List = nameof(List);
        public const string Info = nameof(Info);
    }
}
