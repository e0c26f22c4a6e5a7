/*
 * Cuts the input text down to at most TextLength characters; shorter text passes through whole.
 */
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity(Names.TruncateText, ShowFilters = false)]
    public class TruncateTextActivity : ActivityBase
    {
        [ActivityInput(Names.InputText)]
        [ActivityOutput(Names.InputText, Descriptions.InputText)]
        public string InputText { get; set; }

        [ActivityInput(Names.TextLength)]
        [ActivityOutput(Names.TextLength, "The length of the output text.")]
        public int TextLength { get; set; }

        [ActivityOutput(Names.OutputText, "The truncated text.")]
        public string OutputText { get; private set; }

        [ActivityMethod]
        public void Execute()
        {
            ValidateLicense();

            // Here null stays null and empty stays empty, rather than becoming an empty string.
            if (string.IsNullOrEmpty(InputText))
            {
                OutputText = InputText;
                return;
            }

            // For example, "abcdef" with TextLength 4 gives "abcd", and a TextLength of 6 or more
            // returns the input itself.
            OutputText = TextLength >= InputText.Length ? InputText : InputText.Substring(0, TextLength);
        }
    }
}
