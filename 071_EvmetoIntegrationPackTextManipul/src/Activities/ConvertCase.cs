/*
 * Changes the case of one span of Input text and leaves the rest alone. Starting at is a 1-based
 * position and Number of characters a length, where 0 means the first character or the rest of the
 * text. The text is cut into before, span and after, only the span is recased, and the three parts
 * are joined into Output text.
 */
using System;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity("Convert Case", ShowFilters = false)]
    public class ConvertCase : ActivityBase
    {
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }
        
        [ActivityInput("Convert case to")]
        public Case Case { get; set; }
        
        [ActivityInput("Starting at", Optional = true)]
        public int StartingAt { get; set; }
        
        [ActivityInput("Number of characters", Optional = true)]
        public int NumberOfChars { get; set; }

        [ActivityOutput("Output text", "The converted output text.")]
        public string OutputText { get; private set; }

        [ActivityMethod]
        public void Execute()
        {
            ValidateLicense();

            // Null or empty input returns with Output text left null.
            if (string.IsNullOrEmpty(InputText))
            {
                return;
            }

            // Converts the 1-based position to a 0-based index; both 0 (not given) and 1 mean the
            // first character, e.g. Starting at 3 gives index 2.
            var indexOfFirstChar = StartingAt == 0 ? 0 : StartingAt - 1;

            // Negative positions and positions past the end throw, so the index always names a
            // real character.
            if (indexOfFirstChar < 0 || indexOfFirstChar >= InputText.Length)
            {
                throw ExceptionFactory.InvalidInputException("Starting at", "Value is out of range.");
            }

            // For "Hello" with Starting at 2 and no count, the span is 5 - 1 = 4 characters,
            // "ello".
            var numberOfNumbers = NumberOfChars == 0 ? InputText.Length - indexOfFirstChar : NumberOfChars;

            // A span running past the end throws, e.g. "Hello" from position 4 with 3 characters
            // needs 3 + 3 = 6 > 5.
            if (InputText.Length < indexOfFirstChar + numberOfNumbers)
            {
                throw ExceptionFactory.InvalidInputException("Number of characters", "Value is out of range.");
            }

            var beforeMatch = InputText.Substring(0, indexOfFirstChar);
            var match = InputText.Substring(indexOfFirstChar, numberOfNumbers);
            var afterMatch = InputText.Substring(indexOfFirstChar + numberOfNumbers);

            // Any value other than Lowercase converts to upper case; invariant casing keeps
            // results independent of server culture.
            match = Case == Case.Lowercase
                ? match.ToLowerInvariant()
                : match.ToUpperInvariant();

            OutputText = string.Join(string.Empty, new[] { beforeMatch, match, afterMatch });
        }
    }

}
