/*
 * Holds the strings that name each activity and each of its inputs and outputs. The same constant
 * is used both when an input is declared, through an attribute or AddInput, and when it is read
 * back with GetString or GetInt. Changing a value therefore renames the field and its lookup key
 * together. Activities that share a constant also share a label.
 */
namespace Evmeto.IntegrationPack.TextManipulation.Helpers
{
    public static class Names
    {
        /// <summary>
        /// These are the activity titles passed to the Activity attribute on each activity class.
        /// </summary>
        public const string CompareText = "Compare Text";
        public const string ContainsText = "Contains Text";
        public const string ConvertCase = "Convert Case";
        public const string DecodeText = "Decode Text";
        public const string EndsWith = "Ends With Text";
		public const string EncodeText = "Encode Text";
        public const string FindText = "Find Text";
        public const string StartsWith = "Starts With Text";

        public const string InsertText = "Insert Text";
        public const string JoinText = "Join Text";
        public const string LowercaseText = "Lowercase Text";
        public const string PadText = "Pad Text";
        public const string ReverseText = "Reverse Text";
        public const string RemoveText = "Remove Text";
        public const string ReplaceText = "Replace Text";
        public const string RegexReplace = "Regex Replace";
        public const string RegexMatch = "Regex Match";
        public const string RegexSplit = "Regex Split";
        public const string ExtractText = "Extract Text";
        public const string SelectLines = "Select Lines";
        public const string SplitText = "Split Text";
        public const string TrimText = "Trim Text";
        public const string UppercaseText = "Uppercase Text";
        public const string TruncateText = "Truncate Text";

        /// <summary>
        /// These are input and output labels; InputText is both an input and an echoed output in
        /// each activity shown.
        /// </summary>
        public const string CaseSensitive = "Case sensitive";
        public const string InputText = "Input text";
        /// <summary>
        /// OutputText labels the result property of every activity shown.
        /// </summary>
        public const string OutputText = "Output text";
        public const string FindThis = "Find this";
        public const string Found = "Found";
        public const string FoundAt = "Found at";
        public const string Equivalent = "Equivalent";
        public const string ConvertTo = "Convert case to";
		public const string EncodedText = "Encoded text";
		public const string DestinationFile = "Destination file";
        public const string Overwrite = "Overwrite";
		public const string BytesWritten = "Bytes written";
		public const string SourceFile = "Source file";
		public const string DecodedText = "Decoded text";
        public const string Suffix = "Ends with";
        /// <summary>
        /// Labels the Extract Text option list, whose choice drives that activity's Redesign.
        /// </summary>
        public const string ExtractFrom = "Extract from";
		public const string SearchFrom = "Search";
        /// <summary>
        /// The extract, lowercase and uppercase activities read this as a 1-based position.
        /// </summary>
        public const string StartingAt = "Starting at";
        public const string InsertThis = "Insert this";
        public const string InsertAt = "Insert at";
        public const string Separator = "Separator";
        public const string SkipEmptyInputs = "Skip empty inputs";
        public const string InputCount = "Number of inputs";
        /// <summary>
        /// These values equal the literal option strings "Start" and "End" that ExtractTextActivity
        /// compares against.
        /// </summary>
        public const string Start = "Start";
        public const string End = "End";
        public const string PaddingCharacter = "Pad character";
        public const string TotalWidth = "Total length";
        public const string PadDirection = "Pad direction";
        public const string PadLeft = "Pad left";
        public const string PadRight = "Pad right";
        public const string RegularExpression = "Regular expression";
        public const string MatchCount = "Match Count";
        public const string Matches = "Matches";
        public const string CultureInvariant = "Culture Invariant";
        public const string ExplicitCapture = "Explicit Capture";
        public const string IgnorePatternWhitespace = "Ignore Pattern White space";
        public const string Multiline = "Multi-line";
        public const string Singleline = "Single-line";
        public const string RemoveFrom = "Remove from";
        /// <summary>
        /// This count input is shared by the extract, lowercase and uppercase activities.
        /// </summary>
        public const string NumberOfCharacters = "Number of characters";
        public const string ReplaceWith = "Replace with";
        public const string LineCount = "Line count";
        public const string Line = "Line";
        public const string RemoveEmptyLines = "Remove empty lines";
        public const string SelectedLines = "Selected lines";
        public const string ItemCount = "Item count";
        public const string Prefix = "Starts with";
        /// <summary>
        /// These are the trim activity's two flags, each defaulting to true.
        /// </summary>
        public const string TrimStart = "Trim start";
        public const string TrimEnd = "Trim end";
        /// <summary>
        /// Serves as both an input and an output of the truncate activity.
        /// </summary>
        public const string TextLength = "Text length";
    }
}
