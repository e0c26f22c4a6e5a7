using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// This is a literal, case-sensitive ordinal replace of every occurrence. Nothing in the search
    /// text is treated as a pattern.
    /// </summary>
    [Activity("Replace Text", ShowFilters = false)]
    public class ReplaceTextActivity : ActivityBase
    {
        /// <summary>
        /// Gets or sets the InputText property.
        /// </summary>
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        /// <summary>
        /// Gets or sets the SearchText property.
        /// </summary>
        [ActivityInput("Find this")]
        [ActivityOutput("Find this", "The text to find.")]
        public string SearchText { get; set; }

        /// <summary>
        /// Gets or sets the ReplacementText property.
        /// </summary>
        [ActivityInput("Replace with")]
        [ActivityOutput("Replace with", "The replacement text.")]
        public string ReplacementText { get; set; }

        /// <summary>
        /// Gets the OutputText property.
        /// </summary>
        [ActivityOutput("Output text", "The updated output text.")]
        public string OutputText { get; private set; }


        #region -------- Activity methods --------
        /// <summary>
        /// The Execute method is used to perform the main logic of your activity.
        /// NOTE: 
        /// 1) On the Activity class the ActivityMethod attribute must be set for this method.
        /// 2) All of the properties on this class where the ActivityInput attribute is set will be populated with the 
        ///    appropriate values before this method is called.
        /// 3) All of the properties on this class where the ActivityOutput attribute is set will be read after the 
        ///    Execute method has been called and the values returned returned from the integraiton activity.
        /// </summary>
        [ActivityMethod]
        public void Execute()
        {
            ValidateLicense();

            // Null input gives an empty string, not null.
            if (string.IsNullOrEmpty(InputText))
            {
                OutputText = string.Empty;
                return;
            }

            // An empty search string is skipped because string.Replace throws on an empty search
            // value.
            if (string.IsNullOrEmpty(this.SearchText))
            {
                OutputText = InputText;
                return;
            }

            // A null replacement removes the matches, because it is passed on as an empty string.
            OutputText = this.InputText.Replace(SearchText, ReplacementText ?? string.Empty);
        }
        #endregion
    }
}
