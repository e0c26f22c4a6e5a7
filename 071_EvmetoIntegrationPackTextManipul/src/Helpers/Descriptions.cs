/*
 * Holds shared description strings; each activity shown here attaches InputText to its echoed
 * input-text output.
 */
namespace Evmeto.IntegrationPack.TextManipulation.Helpers
{
    public static class Descriptions
    {
        public const string InputText = "The input text.";
        public const string FindThis = "The text to look for.";
        public const string Found = "Indicates whether the text was found.";

        public const string SkipEmptyInputs = "Indicates whether to skip empty inputs.";
    }
}
