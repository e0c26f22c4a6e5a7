using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// Matching is ordinal, so culture settings never change the result.
    /// </summary>
    [Activity("Ends With Text", ShowFilters = false)]
    public class EndsWithActivity : ActivityBase
    {
        /// <summary>
        /// Gets or sets the InputText property.
        /// </summary>
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        /// <summary>
        /// Gets or sets the Suffix property.
        /// </summary>
        [ActivityInput("Ends with")]
        [ActivityOutput("Ends with", "The suffix to look for.")]
        public string Suffix { get; set; }

        /// <summary>
        /// Gets or sets the CaseSensitive property.
        /// </summary>
        [ActivityInput("Case sensitive", Default = true)]
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// Gets the Found property.
        /// </summary>
        [ActivityOutput("Found", "Indicates whether the suffix was found.")]
        public bool Found { get; private set; }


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

            // An empty text or an empty suffix returns before the check, so Found keeps its
            // default of false. string.EndsWith would have returned true for an empty suffix.
            if (string.IsNullOrEmpty(InputText) || string.IsNullOrEmpty(Suffix))
            {
                return;
            }

            // The case-insensitive branch uses OrdinalIgnoreCase, not a culture-aware comparison.
            Found = InputText.EndsWith(
                Suffix, 
                CaseSensitive ? 
                   StringComparison.Ordinal : 
                   StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
