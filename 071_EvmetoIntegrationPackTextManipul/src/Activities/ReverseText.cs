/*
 * Reverses one span of Input text and publishes the whole text as Output text, using the same
 * 1-based Starting at, 0-means-rest length and before/span/after split as ConvertCase, but
 * reporting bad positions through InputOutOfRangeException.
 */
using System;
using Evmeto.IntegrationPack.TextManipulation.Extensions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity("Reverse Text", ShowFilters = false)]
    public class ReverseTextActivity : ActivityBase
    {
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        [ActivityInput("Starting at", Optional = true)]
        public int StartingAt { get; set; }

        [ActivityInput("Number of characters", Optional = true)]
        public int NumberOfCharacters { get; set; }

        [ActivityOutput("Output text", "The reversed text.")]
        public string OutputText { get; set; }

        [ActivityMethod]
        public void Execute()
        {
            ValidateLicense();
            
            // Null or empty input returns with Output text left null.
            if (string.IsNullOrEmpty(InputText))
            {
                return;
            }

            // 0 and 1 both mean the first character; Starting at 4 gives index 3.
            var indexOfFirstChar = StartingAt == 0 ? 0 : StartingAt - 1;
            
            // Rejects negative positions and positions past the last character.
            if (indexOfFirstChar < 0 || indexOfFirstChar >= InputText.Length)
            {
                throw ExceptionFactory.InputOutOfRangeException("Starting at");
            }
            
            // e.g. "ABCDEF" with Starting at 2 and 3 characters gives index 1 and the span "BCD".
            var numberOfNumbers = NumberOfCharacters == 0 ? InputText.Length - indexOfFirstChar : NumberOfCharacters;

            // A span past the end throws, e.g. "ABC" from position 2 with 3 characters needs 1 + 3
            // = 4 > 3.
            if (InputText.Length < indexOfFirstChar + numberOfNumbers)
            {
                throw ExceptionFactory.InputOutOfRangeException("Number of characters");
            }

            var beforeMatch = InputText.Substring(0, indexOfFirstChar);
            // Reverse is the StringExtensions method, which reverses char by char; the "BCD"
            // example becomes "DCB" and the output "ADCBEF".
            var match = InputText.Substring(indexOfFirstChar, numberOfNumbers).Reverse();
            var afterMatch = InputText.Substring(indexOfFirstChar + numberOfNumbers);
            OutputText = string.Join(string.Empty, new[] { beforeMatch, match, afterMatch });
        }
    }
}
