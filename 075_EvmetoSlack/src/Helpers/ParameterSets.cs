namespace Evmeto.Slack.Helpers
{
    /// <summary>
    /// Parameter set names shared by the cmdlets; parameters with the same string belong to one
    /// set.
    /// </summary>
    public static class ParameterSets
    {
        /// <summary>
        /// The constant name is misspelled but its value is "Identifiers", which is what parameter
        /// set attributes see.
        /// </summary>
        public const string Indentifiers = "Identifiers";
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
