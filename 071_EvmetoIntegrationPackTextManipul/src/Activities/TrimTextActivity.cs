/*
 * Strips leading and trailing whitespace from the input text. Each side has its own flag, and both
 * flags default to true.
 */
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity(Names.TrimText, ShowFilters = false)]
    public class TrimTextActivity : ActivityBase
    {
        [ActivityInput(Names.InputText)]
        [ActivityOutput(Names.InputText, Descriptions.InputText)]
        public string InputText { get; set; }

        [ActivityInput(Names.TrimStart, Default = true)]
        public bool TrimStart { get; set; }

        [ActivityInput(Names.TrimEnd, Default = true)]
        public bool TrimEnd { get; set; }

        [ActivityOutput(Names.OutputText, "The trimmed output text.")]
        public string OutputText { get; private set; }

        [ActivityMethod]
        public void Execute()
        {
            ValidateLicense();
            // Null input becomes an empty string, so OutputText is never null and the trims below
            // run on a non-null string.
            OutputText = InputText ?? string.Empty;

            if (TrimStart)
            {
                // Called without arguments, TrimStart removes all leading white-space characters.
                OutputText = OutputText.TrimStart();
            }

            if (TrimEnd)
            {
                OutputText = OutputText.TrimEnd();
            }
        }
    }
}
