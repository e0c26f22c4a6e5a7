/*
 * Sets Found to whether Find this occurs anywhere in Input text, using ordinal comparison that
 * ignores case when Case sensitive is false.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity("Contains Text", ShowFilters = false)]
    public class ContainsTextActivity : ActivityBase
    {
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        [ActivityInput("Find this")]
        [ActivityOutput("Find this", "The text to look for.")]
        public string FindThis { get; set; }

        [ActivityInput("Case sensitive", Default = true)]
        public bool CaseSensitive { get; set; }

        [ActivityOutput("Found", "Indicates whether the text was found.")]
        public bool Found { get; private set; }

        [ActivityMethod]
        public void Execute()
        {
            ValidateLicense();
            
            // If either text is null or empty, Execute returns and Found keeps its default false,
            // so an empty Find this is never reported as found.
            if (string.IsNullOrEmpty(InputText) || string.IsNullOrEmpty(FindThis))
            {
                return;
            }

            var comparison = CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            Found = InputText.IndexOf(FindThis, comparison) != -1;
        }
    }
}
