/*
 * Uppercases a chosen stretch of the input text with invariant-culture rules and keeps the rest
 * unchanged. The position and count checks match those of the lowercase activity.
 */
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity(Names.UppercaseText, ShowFilters = false)]
    public class UppercaseTextActivity : ActivityBase
    {
        [ActivityInput(Names.InputText)]
        [ActivityOutput(Names.InputText, Descriptions.InputText)]
        public string InputText { get; set; }

        [ActivityInput(Names.StartingAt, Optional = true)]
        public int StartingAt { get; set; }

        [ActivityInput(Names.NumberOfCharacters, Optional = true)]
        public int NumberOfChars { get; set; }

        [ActivityOutput(Names.OutputText, "The uppercase output text.")]
        public string OutputText { get; private set; }

        [ActivityMethod]
        public void Execute()
        {
            ValidateLicense();

            // Null or empty input returns with OutputText left unassigned, unlike Trim, which
            // outputs an empty string.
            if (string.IsNullOrEmpty(InputText))
            {
                return;
            }

            // A 1-based StartingAt becomes a zero-based index; 0 stays 0 and means the first
            // character.
            var startingAt = StartingAt == 0 ? 0 : StartingAt - 1;

            // Negative positions and positions past the last character throw here, before
            // Substring is reached.
            if (startingAt < 0 || InputText.Length <= startingAt)
            {
                throw ExceptionFactory.InputOutOfRangeException(Names.StartingAt);
            }

            // A count of 0 selects everything from the start index to the end.
            var numberOfChars = NumberOfChars == 0 ? InputText.Length - startingAt : NumberOfChars;

            if (InputText.Length < startingAt + numberOfChars)
            {
                throw ExceptionFactory.InputOutOfRangeException(Names.NumberOfCharacters);
            }

            // For example, "hello" with StartingAt 0 and count 2 splits into "", "he" and "llo",
            // giving "HEllo".
            var part1 = InputText.Substring(0, startingAt);
            var part2 = InputText.Substring(startingAt, numberOfChars).ToUpperInvariant();
            var part3 = InputText.Substring(startingAt + numberOfChars);

            OutputText = string.Join(string.Empty, part1, part2, part3);
        }
    }
}
