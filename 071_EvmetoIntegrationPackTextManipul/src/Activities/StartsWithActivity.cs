using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity("Starts With Text", ShowFilters = false)]
    public class StartsWithActivity : ActivityBase
    {
        /// <summary>
        /// Gets or sets the InputText property.
        /// </summary>
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        /// <summary>
        /// Gets or sets the Prefix property.
        /// </summary>
        [ActivityInput("Starts with")]
        [ActivityOutput("Starts with", "The prefix to look for.")]
        public string Prefix { get; set; }

        /// <summary>
        /// Gets or sets the CaseSensitive property.
        /// </summary>
        [ActivityInput("Case sensitive", Default = true)]
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// Gets the Found property.
        /// </summary>
        [ActivityOutput("Found", "Indicates whether the prefix was found.")]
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
            // Matching is ordinal, so culture settings never change the result.
            ValidateLicense();

            // An empty text or an empty prefix leaves Found false. string.StartsWith would have
            // returned true for an empty prefix.
            if (string.IsNullOrEmpty(InputText) || string.IsNullOrEmpty(Prefix))
            {
                return;
            }

            // The case-insensitive branch uses OrdinalIgnoreCase, not a culture-aware comparison.
            Found = InputText.StartsWith(
                Prefix,
                CaseSensitive ?
                    StringComparison.Ordinal :
                    StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
